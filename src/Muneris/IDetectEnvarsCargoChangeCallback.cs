using System;

namespace Muneris {
    /**
     * @brief Composes a method to be run in another context when a change in Environment Variables data is detected.
     * @ingroup Muneris_components_CSharp_DetectEnvars
     */
    public interface IDetectEnvarsCargoChangeCallback : ICallback
    {
        /// <summary>
        /// Gets the changed environment data as a JsonObject.
        /// </summary>
        void onDetectEnvarsCargoChange(JsonObject cargo);
    }

}
