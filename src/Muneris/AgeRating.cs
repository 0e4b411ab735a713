namespace Muneris {

    /**
     * @enum Muneris.AgeRating
     * @brief Age rating values.
     * @ingroup Muneris_components_CSharp_Core
     */
	public enum AgeRating
	{
		/** @brief Logically equal to null. */
		NotApplicable,
        /** @brief Equals to 'Child'. */
        Child,
        /** @brief Equals to 'Adult'. */
		Adult,
        /** @brief Equals to 'Mixed'. */
		Mixed
	}

}
