/*
 * Data class for an organization's extended user information record, holding identity,
 * description, data fields, status and timestamps, plus navigation to its detail rows and owning
 * organization.
 */
namespace ElteNix.Models
{
    using System;
    using System.Collections.Generic;
    
    public class EXTENDED_USER_INFO
    {
        public int EXT_USER_INFO_ID { get; set; }
        public int ORG_ID { get; set; }
        public string NAME { get; set; }
        public string DESC { get; set; }
        /// <summary>
        /// Free-form text; nothing in this class constrains its format.
        /// </summary>
        public string DATA_FIELDS { get; set; }
        public string STATUS { get; set; }
        public System.DateTime CREATED_DATE { get; set; }
        public System.DateTime LAST_MOD_DATE { get; set; }
    
        public virtual ICollection<EXT_USER_INFO_DETAILS> EXT_USER_INFO_DETAILS { get; set; }
        public virtual ORGANIZATION ORGANIZATION { get; set; }
    }
}
