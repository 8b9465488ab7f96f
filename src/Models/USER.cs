/*
 * A user entity with its own save: SaveUser upserts the USER row in one context. After that
 * context is closed, it hands the view model to USER_CONTACT.SaveUserContact, and only when a
 * contact is present. The contact is given the user's id first, so a new user's contact links to
 * the row just inserted.
 */
using ElteNix.Helpers;
using System;

namespace ElteNix.Models
{
    public class USER
    {
        #region insert or update user
        /// <summary>
        /// A set USER_ID updates that user, a zero id inserts one; the contact is then saved
        /// through USER_CONTACT.SaveUserContact. Returns the user's id.
        /// </summary>
        public int SaveUser(UserViewModel user)
        {
            using (pellavan_dbEntities fcEnt = new pellavan_dbEntities())
            {
                USER saveUser = user.user.USER_ID != 0 ? fcEnt.USERs.Find(user.user.USER_ID) : null;
                if (saveUser == null)
                {
                    // A new user starts Active with a creation date, and a non-empty STATUS below
                    // can still replace Active.
                    saveUser = new USER { STATUS = "Active", CREATED_DATE = createDate.getCreateDate() };
                    fcEnt.USERs.Add(saveUser);
                }
                // An empty USERNAME, PASSWORD or STATUS keeps the stored value, so an edit can
                // leave them out. Only a non-empty password is hashed and stored.
                if (!string.IsNullOrEmpty(user.user.USERNAME))
                {
                    saveUser.USERNAME = user.user.USERNAME;
                }
                if (!string.IsNullOrEmpty(user.user.PASSWORD))
                {
                    saveUser.PASSWORD = UserHelper.getPasswordSaltHash(user.user.PASSWORD);
                }
                if (!string.IsNullOrEmpty(user.user.STATUS))
                {
                    saveUser.STATUS = user.user.STATUS;
                }
                // A FAMILY_ID of 0 or less keeps the user's current family.
                if (user.user.FAMILY_ID > 0)
                {
                    saveUser.FAMILY_ID = user.user.FAMILY_ID;
                }
                saveUser.LAST_MOD_DATE = createDate.getCreateDate();
                fcEnt.SaveChanges();
                user.user.USER_ID = saveUser.USER_ID;
            }

            if (user.contact != null)
            {
                // The user's id, read back after SaveChanges, is the only way a new user's contact
                // learns which row it belongs to.
                user.contact.USER_ID = user.user.USER_ID;
                user.contact.SaveUserContact(user);
            }
            return user.user.USER_ID;
        }
        #endregion insert or update user

        public int USER_ID { get; set; }
        public string USERNAME { get; set; }
        public string PASSWORD { get; set; }
        public string STATUS { get; set; }
        public DateTime CREATED_DATE { get; set; }
        public DateTime LAST_MOD_DATE { get; set; }
        public int FAMILY_ID { get; set; }
    }
}
