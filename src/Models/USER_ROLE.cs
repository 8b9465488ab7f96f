/*
 * Saves user roles and links a role to an organization, and each method opens its own
 * pellavan_dbEntities context. SaveUserRole routes on USER_ROLE_ID. When it is zero, SaveUserRole
 * inserts through UserRoleInsert and stores the new key on the model. Otherwise it updates through
 * UserRoleUpdate, and in both cases it returns USER_ROLE_ID from the model. UserRoleModel groups a
 * role with its organization and user and adds the role and organization records in one call.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace ElteNix.Models
{
    [MetadataType(typeof(userRoleMetadata))]
    public class USER_ROLE
    {

        public int SaveUserRole(UserRoleModel userRole)
        {
            int returnID = 0;
            if(userRole.User_Role.USER_ROLE_ID != 0)
            {
                // UserRoleUpdate returns the row's USER_ID, which is discarded here, so the id
                // returned is the USER_ROLE_ID passed in.
                UserRoleUpdate(userRole.User_Role);
            }
            else
            {
                userRole.User_Role.USER_ROLE_ID = UserRoleInsert(userRole.User_Role);
            }
            returnID = userRole.User_Role.USER_ROLE_ID;

            return returnID;
        }

        public int UserRoleInsert(USER_ROLE user_role)
        {
            int returnID = 0;

            using (pellavan_dbEntities fcEnt = new pellavan_dbEntities())
            {
                USER_ROLE addUser_Role = new USER_ROLE
                {
                    ROLE_NAME = user_role.ROLE_NAME,
                    STATUS = user_role.STATUS,
                    USER_ID = user_role.USER_ID,
                    ORG_ID = user_role.ORG_ID,
                    CREATED_DATE = Helpers.createDate.getCreateDate(),
                    LAST_MOD_DATE = Helpers.createDate.getCreateDate()
                };

                fcEnt.USER_ROLE.Add(addUser_Role);
                fcEnt.SaveChanges();
                // Read after SaveChanges so the stored key of the new row is returned.
                returnID = addUser_Role.USER_ROLE_ID;
            }
            return returnID;
        }

        public int UserRoleUpdate(USER_ROLE user_role)
        {
            int returnID = 0;

            using(pellavan_dbEntities fcEnt = new pellavan_dbEntities())
            {
                // an id with no stored row adds a new one
                USER_ROLE addUser_Role = fcEnt.USER_ROLE.Find(user_role.USER_ROLE_ID) ?? fcEnt.USER_ROLE.Add(new USER_ROLE());

                // ROLE_NAME and STATUS keep their stored values when the incoming text is null or
                // empty.
                if(!string.IsNullOrEmpty(user_role.ROLE_NAME))
                {
                    addUser_Role.ROLE_NAME = user_role.ROLE_NAME;
                }

                if (!string.IsNullOrEmpty(user_role.STATUS))
                {
                    addUser_Role.STATUS = user_role.STATUS;
                }

                // An int always has non-empty text, so USER_ID and ORG_ID are copied on every
                // call, 0 included.
                if (!string.IsNullOrEmpty(user_role.USER_ID.ToString())
                    || user_role.USER_ID > 0)
                {
                    addUser_Role.USER_ID = user_role.USER_ID;
                }

                if (!string.IsNullOrEmpty(user_role.ORG_ID.ToString())
                    || user_role.ORG_ID > 0)
                {
                    addUser_Role.ORG_ID = user_role.ORG_ID;
                }

                fcEnt.SaveChanges();
                // Unlike UserRoleInsert, this returns the user's id, not USER_ROLE_ID.
                returnID = addUser_Role.USER_ID;
            }

            return returnID;
        }

        public int USER_ROLE_ID { get; set; }
        public string ROLE_NAME { get; set; }
        public string STATUS { get; set; }
        public DateTime CREATED_DATE { get; set; }
        public DateTime LAST_MOD_DATE { get; set; }
        public int USER_ID { get; set; }
        public int ORG_ID { get; set; }

        public virtual ORGANIZATION ORGANIZATION { get; set; }
        public virtual USER USER { get; set; }
    }
    public class UserRoleModel
    {
        public USER_ROLE User_Role { get; set; }
        public ORGANIZATION Organization { get; set; }
        public USER User { get; set; }

        public int UserOrganizationAdd(USER_ROLE userRole, ORGANIZATION organization)
        {
            int result = 0;
            using (pellavan_dbEntities fcEnt = new pellavan_dbEntities())
            {
                // The given role object itself is added, without date stamping. It is saved before
                // the organization, so a failure in the second SaveChanges leaves the role stored.
                fcEnt.USER_ROLE.Add(userRole);
                fcEnt.SaveChanges();

                // ORG_ID and LAST_MOD_DATE come from the caller, and only CREATED_DATE is set
                // here. The returned ORG_ID is read after the save.
                ORGANIZATION addOrg = new ORGANIZATION
                {
                    ORG_ID = organization.ORG_ID,
                    STATUS = organization.STATUS,
                    CREATED_DATE = Helpers.createDate.getCreateDate(),
                    LAST_MOD_DATE = organization.LAST_MOD_DATE
                };

                fcEnt.ORGANIZATIONs.Add(addOrg);
                fcEnt.SaveChanges();
                result = addOrg.ORG_ID;
            }

            return result;
        }
    }
}
