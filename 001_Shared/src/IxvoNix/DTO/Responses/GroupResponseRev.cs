using IxvoNix.DTO.Responses.Base;
using Shared.Ordering.Auxiliary;
using Shared.Legacy.Objects;
using System.Collections.Generic;
using Group = Shared.Ordering.Auxiliary.Group;

namespace IxvoNix.DTO.Responses
{
    /// <summary>
    /// Response holding groups both as a GroupSet and as a plain list, each initialised empty.
    /// </summary>
    public class GroupResponseRev : Response
    {
        public GroupSet GroupSet { get; set; } = new GroupSet();
        public List<Group> Groups { get; set; } = new List<Group>();


        public GroupResponseRev() { }

        /// <summary>
        /// Stores the given list as is, replacing the empty default, so passing null leaves Groups
        /// null.
        /// </summary>
        public GroupResponseRev(List<Group> groups)
        {
            this.Groups = groups;
        }
    }
}
