/*
 * Pairs each volunteer control list row with its member rows, and saves a list together with its
 * members. getVCLs loads every list ordered by STATUS, and getActiveVCLForDropdown returns only
 * rows whose STATUS is "Active". saveVCLList saves the list first so that its returned id can be
 * set on each member before the members are saved.
 */
using ElteNix.Helpers;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace ElteNix.Models
{
    public class VCLViewModel
    {
        public List<VCL_MEMBERS> VCLMembers { get; set; }

        public VOLUNTEER_CONTROL_LIST VCL { get; set; }
        

        public List<VCLViewModel> getVCLs()
        {
            List<VCLViewModel> vcls = new List<VCLViewModel>();
            List<VOLUNTEER_CONTROL_LIST> currentVCLs = new List<VOLUNTEER_CONTROL_LIST>();

            using (var bp = new pellavan_dbEntities())
            {
                currentVCLs = bp.VOLUNTEER_CONTROL_LIST.OrderBy(v => v.STATUS).ToList();

                foreach(VOLUNTEER_CONTROL_LIST vcl in currentVCLs)
                {
                    // Members are read with a separate query for each list, while the context is
                    // still open.
                    List<VCL_MEMBERS> members = bp.VCL_MEMBERS.Where(m => m.VCL_ID == vcl.VCL_ID).ToList();
                    VCLViewModel vclvm = new VCLViewModel();
                    vclvm.VCL = vcl;
                    vclvm.VCLMembers = members;
                    vcls.Add(vclvm);
                }
                
            }

            return vcls;
        }

        public static List<VOLUNTEER_CONTROL_LIST> getActiveVCLForDropdown()
        {
            List<VOLUNTEER_CONTROL_LIST> VCLs = new List<VOLUNTEER_CONTROL_LIST>();

            using (var bp = new pellavan_dbEntities())
            {
                VCLs = bp.VOLUNTEER_CONTROL_LIST.Where(v => v.STATUS == "Active").ToList();
            }


            return VCLs;
        }

        public bool saveVCLList(VCLViewModel vcl)
        {
            bool saveSuccess = false;

            VOLUNTEER_CONTROL_LIST VCLdal = new VOLUNTEER_CONTROL_LIST();
            int vclId = VCLdal.saveVCL(vcl.VCL);
            foreach (VCL_MEMBERS member in vcl.VCLMembers)
            {
                // Every member must carry the new list id before saveVCLMembers runs; a null
                // VCLMembers throws here.
                member.VCL_ID = vclId;
            }
            // Counts as success only when saveVCLMembers returns exactly 1.
            saveSuccess = new VCL_MEMBERS().saveVCLMembers(vcl) == 1;

            return saveSuccess;
        }
    }
}
