/*
 * Holds only an integer id and no other data.
 */
namespace ElteNix.Models
{
    public class EXT_USER_INFO_DETAILS
    {
        public int EXT_USER_INFO_DETAILS_ID { get; set; }
    }
}
