/*
 * Saves event sign-ups with the same insert-or-update pattern as the event category model.
 * SaveEventSU takes the sign-up out of an eventViewModel and sends a positive SIGNUP_ID to
 * UpdateEventSignUp and anything else to InsertEventSignUp. Each of these works in its own
 * short-lived pellavan_dbEntities context. On insert the new id is written back into the view
 * model, so the caller sees the new key.
 */
using ElteNix.Helpers;
using System;
using System.ComponentModel.DataAnnotations;

namespace ElteNix.Models
{
    /// <summary>
    /// MetadataType pulls validation and display attributes for these properties from
    /// eventSignUpMetadata.
    /// </summary>
    [MetadataType(typeof(eventSignUpMetadata))]
    public class EVENT_SIGNUP
    {
        #region insert or update event signUp
        public int SaveEventSU(eventViewModel events) {
            int saveStatus = 0;

            // On the update path the returned id is discarded, and SIGNUP_ID stays as the caller
            // set it.
            if (events.eventSignUp.SIGNUP_ID > 0) {
                UpdateEventSignUp(events.eventSignUp);
            } else {
                events.eventSignUp.SIGNUP_ID = InsertEventSignUp(events.eventSignUp);
            }
            saveStatus = events.eventSignUp.SIGNUP_ID;

            return saveStatus;
        }
        #endregion insert or update event signUp

        #region insert eventSignUp
        public int InsertEventSignUp(EVENT_SIGNUP signUp) {
            int saveStatus = 0;
            using (pellavan_dbEntities db = new pellavan_dbEntities()) {
                EVENT_SIGNUP newEvtSU = new EVENT_SIGNUP
                {
                    EVENT_ID = signUp.EVENT_ID,
                    USER_ID = signUp.USER_ID,
                    GUEST_FLAG = signUp.GUEST_FLAG,
                    NUM_GUESTS = signUp.NUM_GUESTS,
                    STATUS = signUp.STATUS,
                    CREATED_DATE = createDate.getCreateDate(),
                    LAST_MOD_DATE = createDate.getCreateDate()               
                };
                db.EVENT_SIGNUP.Add(newEvtSU);
                db.SaveChanges();
                // Read after SaveChanges so any store-generated key is present; the incoming
                // SIGNUP_ID is not copied.
                saveStatus = newEvtSU.SIGNUP_ID;
            }
            return saveStatus ;
        }
        #endregion insert eventSignUp

        #region update event signup
        public int UpdateEventSignUp(EVENT_SIGNUP evtSU) {
            int saveStatus = 0;
            using (pellavan_dbEntities db = new pellavan_dbEntities()) {
                EVENT_SIGNUP newEvtSU = db.EVENT_SIGNUP.Find(evtSU.SIGNUP_ID) ?? db.EVENT_SIGNUP.Add(new EVENT_SIGNUP());

                // Zero passes these checks; only negative ids and guest counts are skipped and
                // keep the stored value.
                if (evtSU.EVENT_ID >= 0) {
                    newEvtSU.EVENT_ID = evtSU.EVENT_ID;
                }
                if (evtSU.USER_ID >= 0) {
                    newEvtSU.USER_ID = evtSU.USER_ID;
                }
                // Always copied, since a bool has no absent value; false overwrites a stored true.
                newEvtSU.GUEST_FLAG = evtSU.GUEST_FLAG;
                if (evtSU.NUM_GUESTS >= 0) {
                    newEvtSU.NUM_GUESTS = evtSU.NUM_GUESTS;
                }
                if (!string.IsNullOrEmpty(evtSU.STATUS))
                {
                    newEvtSU.STATUS = evtSU.STATUS;
                }
                // Unlike the category update, CREATED_DATE is left as stored and only the
                // modification date is refreshed.
                newEvtSU.LAST_MOD_DATE = createDate.getCreateDate();
                db.SaveChanges();
                // Reads the id from the tracked row rather than from the argument.
                saveStatus = newEvtSU.SIGNUP_ID;
            }

            return saveStatus;
        }
        #endregion update eventsingup

        public int SIGNUP_ID { get; set; }
        public int EVENT_ID { get; set; }
        public int USER_ID { get; set; }
        public bool GUEST_FLAG { get; set; }
        public int NUM_GUESTS { get; set; }
        public string STATUS { get; set; }
        public DateTime CREATED_DATE { get; set; }
        public DateTime LAST_MOD_DATE { get; set; }

        public virtual EVENT EVENT { get; set; }
        public virtual USER USER { get; set; }
    }
}
