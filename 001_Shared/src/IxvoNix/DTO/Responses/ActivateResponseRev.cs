/*
 * Response carrying activation data: supplier, result, prompt, user configuration and a
 * description. Status and Message come from the Response base class.
 */
using IxvoNix.DTO.Responses.Base;
using Shared.Legacy.Objects;
using Shared.Setup.Config;

namespace IxvoNix.DTO.Responses
{
    public class ActivateResponseRev : Response
    {
        public Supplier Supplier { get; set; }
        public ActivateResult Result { get; set; }
        public ActivatePrompt Prompt { get; set; }
        public UserConfiguration Configuration { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Builds a ready-made error response with a fixed connection message; every other property
        /// is left null.
        /// </summary>
        public static ActivateResponseRev NullResponse()
        {
            return new ActivateResponseRev
                   {
                       Status = Status.Error,
                       Message =
                           "Sorry, contacting the ELRANEX4 services.  Please check your connection and try again.",
                   };
        }
    }
}
