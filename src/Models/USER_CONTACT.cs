/*
 * Saves a user's contact row through Entity Framework, and each call opens and disposes its own
 * pellavan_dbEntities context. SaveUserContact picks the path from the parent user's id in the
 * view model. A stored user goes through UserContactUpdate and a new one through
 * UserContactInsert, and both paths return the contact row's USER_CONTACT_ID.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Web;

namespace ElteNix.Models
{
    [MetadataType(typeof(userContactMeta))]
    public class USER_CONTACT
    {
        /// <summary>
        /// The branch tests user.user.USER_ID, not the contact's own id, so a null user.user throws
        /// before either path runs.
        /// </summary>
        public int SaveUserContact(UserViewModel user)
        {
            int returnID = 0;
            if (user.user.USER_ID != 0)
            {
                returnID = UserContactUpdate(user.contact);
            }
            else
            {
                returnID = UserContactInsert(user.contact);
            }
            return returnID;
        }

        public int UserContactInsert(USER_CONTACT contact)
        {
            int returnID = 0;

            using (pellavan_dbEntities fcEnt = new pellavan_dbEntities())
            {
                // insert contact
                USER_CONTACT addContact = new USER_CONTACT
                {
                    USER_ID = contact.USER_ID,
                    FIRST_NAME = contact.FIRST_NAME,
                    LAST_NAME = contact.LAST_NAME,
                    EMAIL = contact.EMAIL,
                    PHONE = contact.PHONE,
                    CARRIER = contact.CARRIER,
                    CREATED_DATE = Helpers.createDate.getCreateDate(),
                    LAST_MOD_DATE = Helpers.createDate.getCreateDate()
                };

                fcEnt.USER_CONTACT.Add(addContact);
                fcEnt.SaveChanges();
                // The key is read after SaveChanges, once the row is stored, so the returned id is
                // the stored key.
                returnID = addContact.USER_CONTACT_ID;
            }
            return returnID;
        }

        public int UserContactUpdate(USER_CONTACT contact)
        {
            int returnID = 0;

            using (pellavan_dbEntities fcEnt = new pellavan_dbEntities())
            {
                // update the user's contact; a user without one gets a new row
                USER_CONTACT addContact = fcEnt.USER_CONTACT.FirstOrDefault(c => c.USER_ID == contact.USER_ID) ?? fcEnt.USER_CONTACT.Add(new USER_CONTACT());

                // An int's text is never empty, so this test passes for every contact and USER_ID
                // is copied even when it is 0.
                if (!string.IsNullOrEmpty(contact.USER_ID.ToString())
                    || contact.USER_ID > 0)
                {
                    addContact.USER_ID = contact.USER_ID;
                }
                // Each string field is copied only when it is non-empty. Null or "" keeps the
                // stored value, so a field can't be cleared through this method, and on a freshly
                // added row it stays unset.
                if (!string.IsNullOrEmpty(contact.FIRST_NAME))
                {
                    addContact.FIRST_NAME = contact.FIRST_NAME;
                }
                if (!string.IsNullOrEmpty(contact.LAST_NAME))
                {
                    addContact.LAST_NAME = contact.LAST_NAME;
                }
                if (!string.IsNullOrEmpty(contact.EMAIL))
                {
                    addContact.EMAIL = contact.EMAIL;

                }
                if (!string.IsNullOrEmpty(contact.PHONE))
                {
                    addContact.PHONE = contact.PHONE;
                }
                if (!string.IsNullOrEmpty(contact.CARRIER))
                {
                    addContact.CARRIER = contact.CARRIER;
                }
                
                // One SaveChanges writes either the changed fields or, when no row matched, the
                // new row. CREATED_DATE and LAST_MOD_DATE are not set on this path.
                fcEnt.SaveChanges();

                returnID = addContact.USER_CONTACT_ID;
            }
            return returnID;
        }

        public int USER_CONTACT_ID { get; set; }
        public int USER_ID { get; set; }
        [Required]
        public string FIRST_NAME { get; set; }
        public string LAST_NAME { get; set; }
        public string EMAIL { get; set; }
        public string PHONE { get; set; }
        public string CARRIER { get; set; }
        public DateTime CREATED_DATE { get; set; }
        public DateTime LAST_MOD_DATE { get; set; }

        public virtual USER USER { get; set; }
    }
}
