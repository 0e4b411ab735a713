namespace Muneris {
    /**
    * @brief Composes a method to be run in another context when MunerisServiceHandler's serviceDenyAccess occurs.
    * @ingroup Muneris_components_CSharp_Denyaccess
    */
    public interface IDenyAccessCallback : ICallback
    {
        /// <summary>
        /// Gets the exception raised when access is denied.
        /// </summary>
        void onDenyAccess(MunerisException exception);
    }

}
