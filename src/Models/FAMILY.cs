/*
 * A family record: a name plus creation and last-change timestamps, keyed by FAMILY_ID.
 */
namespace ElteNix.Models
{
    using System;

    public class FAMILY
    {
        public int FAMILY_ID { get; set; }
        public string FAMILY_NAME { get; set; }
        public DateTime CREATED_DATE { get; set; }
        public DateTime LAST_MOD_DATE { get; set; }
    }
}
