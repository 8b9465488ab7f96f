/*
 * Stores a user's interest in an event category, and each method uses its own short-lived
 * pellavan_dbEntities context. saveEventPref routes on the preference's PREF_ID. Zero inserts
 * through insertEvtPref and writes the new key back into the view model, and any other value goes
 * through updateEvtPref. UserEventViewModel carries the preference alongside extended user info,
 * and only the preference is read here.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace ElteNix.Models
{
    [MetadataType(typeof(UserEventPrefMetadata))]
    public class USER_EVENT_PREF
    {
        public int saveEventPref(UserEventViewModel evtpref)
        {
            int results = 0;
            if (evtpref.userEventPref.PREF_ID != 0)
            {
                // updateEvtPref's result is dropped, so the PREF_ID returned is the one passed in.
                // This holds even when no stored row matched and a new row was added under another
                // key.
                updateEvtPref(evtpref.userEventPref);
            }
            else
            {
                // Writing the key back means the caller's view model holds the stored id, and a
                // second save of the same model takes the update path.
                evtpref.userEventPref.PREF_ID = insertEvtPref(evtpref.userEventPref);
            }
            results = evtpref.userEventPref.PREF_ID;
            return results;
        }

        public int insertEvtPref(USER_EVENT_PREF evtPref)
        {
            int results = 0;
            using (pellavan_dbEntities fcEnt = new pellavan_dbEntities())
            {
                // insert event preference
                USER_EVENT_PREF addEventPref = new USER_EVENT_PREF
                {
                    EVENT_CAT_ID = evtPref.EVENT_CAT_ID,
                    USER_ID = evtPref.USER_ID,
                    INTEREST_LEVEL = evtPref.INTEREST_LEVEL,
                    STATUS = evtPref.STATUS,
                    CREATED_DATE = Helpers.createDate.getCreateDate(),
                    LAST_MOD_DATE = Helpers.createDate.getCreateDate()
                };
                fcEnt.USER_EVENT_PREF.Add(addEventPref);
                fcEnt.SaveChanges();
                // Read after SaveChanges so the new row's stored key is returned.
                results = addEventPref.PREF_ID;

            }
            return results;
        }

        public int updateEvtPref(USER_EVENT_PREF evtPref)
        {
            int results = 0;
            using (pellavan_dbEntities fcEnt = new pellavan_dbEntities())
            {
                // update event preference; an id with no stored row adds a new one
                USER_EVENT_PREF addEventPref = fcEnt.USER_EVENT_PREF.Find(evtPref.PREF_ID) ?? fcEnt.USER_EVENT_PREF.Add(new USER_EVENT_PREF());

                // The ToString tests never fail for an int, so EVENT_CAT_ID, USER_ID and
                // INTEREST_LEVEL are always overwritten. For example, an incoming INTEREST_LEVEL
                // of 0 replaces a stored 3.
                if (evtPref.EVENT_CAT_ID > 0
                    || !string.IsNullOrEmpty(evtPref.EVENT_CAT_ID.ToString()))
                {
                    addEventPref.EVENT_CAT_ID = evtPref.EVENT_CAT_ID;
                }
                if (evtPref.USER_ID > 0
                    || !string.IsNullOrEmpty(evtPref.USER_ID.ToString()))
                {
                    addEventPref.USER_ID = evtPref.USER_ID;
                }
                if (!string.IsNullOrEmpty(evtPref.INTEREST_LEVEL.ToString()))
                {
                    addEventPref.INTEREST_LEVEL = evtPref.INTEREST_LEVEL;
                }
                // STATUS is the only field that keeps its stored value when the incoming text is
                // null or empty.
                if (!string.IsNullOrEmpty(evtPref.STATUS))
                {
                    addEventPref.STATUS = evtPref.STATUS;
                }
           
                
                fcEnt.SaveChanges();
                results = addEventPref.PREF_ID;

            }
            return results;
        }

        public int PREF_ID { get; set; }
        public int EVENT_CAT_ID { get; set; }
        public int USER_ID { get; set; }
        public int INTEREST_LEVEL { get; set; }
        public string STATUS { get; set; }
        public DateTime CREATED_DATE { get; set; }
        public DateTime LAST_MOD_DATE { get; set; }

        public virtual EVENT_CAT EVENT_CAT { get; set; }
        public virtual USER USER { get; set; }
    }

    public class UserEventViewModel
    {
        public USER_EVENT_PREF userEventPref { get; set; }
        public EXTENDED_USER_INFO extUserInfo { get; set; }
        public EXT_USER_INFO_DETAILS extUserInfoDetails { get; set; }
    }
}
