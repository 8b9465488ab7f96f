 /*
  * Saves a volunteer control list row and returns its key. saveVCL sends a nonzero VCL_ID to
  * updateVCL and a zero VCL_ID to insertVCL, then writes the returned key back onto the caller's
  * object. Each path opens its own pellavan_dbEntities context and saves once.
  */
 using ElteNix.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace ElteNix.Models
{
    [MetadataType(typeof(VCLMetadata))]
    public class VOLUNTEER_CONTROL_LIST
    {
        /// <summary>
        /// Example: a list with VCL_ID 0 is inserted, and its new key, say 12, is stored in
        /// vcl.VCL_ID and returned, so a later save of the same object takes the update path.
        /// </summary>
        public int saveVCL(VOLUNTEER_CONTROL_LIST vcl)
        {
            int vclId = 0;

            if (vcl.VCL_ID != 0)
            {
                vcl.VCL_ID = updateVCL(vcl);
            }
            else
            {
                vcl.VCL_ID = insertVCL(vcl);
            }
            vclId = vcl.VCL_ID;

            return vclId;
        }

        public int insertVCL(VOLUNTEER_CONTROL_LIST vcl)
        {
            int vclId = 0;
            using (var cntxt = new pellavan_dbEntities())
            {
                // Only ORG_ID, LIST_DESC and STATUS come from the caller; the key is read back
                // after SaveChanges, and both timestamps come from the date helper.
                VOLUNTEER_CONTROL_LIST addVCL = new VOLUNTEER_CONTROL_LIST
                {
                    ORG_ID = vcl.ORG_ID,
                    LIST_DESC = vcl.LIST_DESC,
                    STATUS = vcl.STATUS,
                    CREATED_DATE = createDate.getCreateDate(),
                    LAST_MOD_DATE = createDate.getCreateDate()
                };
                cntxt.VOLUNTEER_CONTROL_LIST.Add(addVCL);
                cntxt.SaveChanges();
                vclId = addVCL.VCL_ID;
            }
            return vclId;
        }

        public int updateVCL(VOLUNTEER_CONTROL_LIST vcl)
        {
            int vclId = 0;
            using (var cntxt = new pellavan_dbEntities())
            {
                VOLUNTEER_CONTROL_LIST updateVCL = cntxt.VOLUNTEER_CONTROL_LIST.Find(vcl.VCL_ID);
                // An id that matches no row adds a new entity, so the update becomes an insert of
                // a new row.
                if (updateVCL == null)
                {
                    updateVCL = new VOLUNTEER_CONTROL_LIST();
                    cntxt.VOLUNTEER_CONTROL_LIST.Add(updateVCL);
                }

                // int.ToString() never gives an empty string, so this condition always holds and
                // ORG_ID is overwritten even when it is zero.
                if (vcl.ORG_ID > 0 || !string.IsNullOrEmpty(vcl.ORG_ID.ToString()))
                {
                    updateVCL.ORG_ID = vcl.ORG_ID;
                }

                // An empty or null description or status keeps the stored value. An update stamps
                // LAST_MOD_DATE only.
                if (!string.IsNullOrEmpty(vcl.LIST_DESC))
                {
                    updateVCL.LIST_DESC = vcl.LIST_DESC;
                }

                if (!string.IsNullOrEmpty(vcl.STATUS))
                {
                    updateVCL.STATUS = vcl.STATUS;
                }

                updateVCL.LAST_MOD_DATE = createDate.getCreateDate();
                cntxt.SaveChanges();
                vclId = updateVCL.VCL_ID;
            }
            return vclId;
        }

        public int VCL_ID { get; set; }
        public int ORG_ID { get; set; }
        public string LIST_DESC { get; set; }
        public string STATUS { get; set; }
        public DateTime CREATED_DATE { get; set; }
        public DateTime LAST_MOD_DATE { get; set; }

        public virtual ICollection<EVENT> EVENTs { get; set; }
        public virtual ICollection<EVENT_CAT> EVENT_CAT { get; set; }
        public virtual ICollection<VCL_MEMBERS> VCL_MEMBERS { get; set; }
    }
}
