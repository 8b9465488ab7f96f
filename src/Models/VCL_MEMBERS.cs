 /*
  * Saves the members of a volunteer control list. saveVCLMembers walks the view model's members
  * and sends each one to the update path if it has a nonzero VCL_MEMBER_ID, or to the insert path
  * if the id is zero. Each path opens its own pellavan_dbEntities context and saves at once, so
  * each member is written in a separate save.
  */
 using ElteNix.Helpers;
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace ElteNix.Models
{
    [MetadataType(typeof(VCLMembersMetadata))]
    public class VCL_MEMBERS
    {

        /// <summary>
        /// Returns 1 when the loop ends and drops the ids that the insert and update calls return;
        /// an empty VCLMembers list writes nothing and still returns 1.
        /// </summary>
        public int saveVCLMembers(VCLViewModel vcl)
        {

            foreach (VCL_MEMBERS vclMem in vcl.VCLMembers)
            {

                if (vclMem.VCL_MEMBER_ID != 0)
                {
                    updateVCLMembers(vclMem);
                }
                else
                {

                    insertVCLMembers(vclMem);
                }
            }
            return 1;
        }

        public int insertVCLMembers(VCL_MEMBERS vclMem)
        {
            int vclMemberId = 0;
            using (var cntxt = new pellavan_dbEntities())
            {
                // Builds a new entity instead of adding the caller's object, so only VCL_ID,
                // USER_ID and STATUS are copied and both dates come from
                // createDate.getCreateDate().
                VCL_MEMBERS addVCLMem = new VCL_MEMBERS
                {
                    VCL_ID = vclMem.VCL_ID,
                    USER_ID = vclMem.USER_ID,
                    STATUS = vclMem.STATUS,
                    CREATED_DATE = createDate.getCreateDate(),
                    LAST_MOD_DATE = createDate.getCreateDate()
                };

                cntxt.VCL_MEMBERS.Add(addVCLMem);
                cntxt.SaveChanges();
                vclMemberId = addVCLMem.VCL_MEMBER_ID;
            }
            return vclMemberId;
        }

        public int updateVCLMembers(VCL_MEMBERS vclMem)
        {
            int vclMemberId = 0;
            using (var cntxt = new pellavan_dbEntities())
            {
                VCL_MEMBERS updateVCLMem = cntxt.VCL_MEMBERS.Find(vclMem.VCL_MEMBER_ID);
                // When no row has the given id, a new entity is added, so the call inserts a row
                // instead of failing.
                if (updateVCLMem == null)
                {
                    updateVCLMem = new VCL_MEMBERS();
                    cntxt.VCL_MEMBERS.Add(updateVCLMem);
                }

                // An int's ToString() is never empty, so this test and the USER_ID test always
                // pass and both ids are copied, zero included; only an empty STATUS keeps its
                // stored value.
                if (!string.IsNullOrEmpty(vclMem.VCL_ID.ToString()) || vclMem.VCL_MEMBER_ID > 0)
                {
                    updateVCLMem.VCL_ID = vclMem.VCL_ID;
                }

                if (!string.IsNullOrEmpty(vclMem.USER_ID.ToString()) || vclMem.USER_ID > 0)
                {
                    updateVCLMem.USER_ID = vclMem.USER_ID;
                }

                if (!string.IsNullOrEmpty(vclMem.STATUS))
                {
                    updateVCLMem.STATUS = vclMem.STATUS;
                }
                cntxt.SaveChanges();
                vclMemberId = updateVCLMem.VCL_MEMBER_ID;
            }
            return vclMemberId;
        }

        public int VCL_MEMBER_ID { get; set; }
        public int VCL_ID { get; set; }
        public int USER_ID { get; set; }
        public string STATUS { get; set; }
        public DateTime CREATED_DATE { get; set; }
        public DateTime LAST_MOD_DATE { get; set; }

        public virtual VOLUNTEER_CONTROL_LIST VOLUNTEER_CONTROL_LIST { get; set; }
    }
}
