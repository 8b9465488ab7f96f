/*
 * An organization row: id, status text and creation and modification timestamps.
 */
namespace ElteNix.Models
{
    using System;

    public class ORGANIZATION
    {
        public int ORG_ID { get; set; }
        public string STATUS { get; set; }
        public DateTime CREATED_DATE { get; set; }
        public DateTime LAST_MOD_DATE { get; set; }
    }
}
