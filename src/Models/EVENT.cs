/*
 * An event entity that also saves itself: SaveEvent opens its own context, loads or creates the
 * row, copies each scalar field from the given event and writes it, then puts the
 * database-assigned id back on the argument.
 */
using System;

namespace ElteNix.Models
{
    public class EVENT
    {
        #region insert or update event
        /// <summary>
        /// A zero EVENT_ID inserts a new event; any other id updates the stored row, as
        /// VOLUNTEER_CONTROL_LIST.saveVCL does. Returns the event's id.
        /// </summary>
        public int SaveEvent(EVENT evt)
        {
            int eventId = 0;
            using (var cntxt = new pellavan_dbEntities())
            {
                // An id that is not 0 but finds no row falls through to an insert, so the result
                // can be a new id rather than the one passed in.
                EVENT saveEvent = evt.EVENT_ID != 0 ? cntxt.EVENTs.Find(evt.EVENT_ID) : null;
                if (saveEvent == null)
                {
                    saveEvent = new EVENT();
                    cntxt.EVENTs.Add(saveEvent);
                }
                saveEvent.NAME = evt.NAME;
                saveEvent.EVENT_CAT_ID = evt.EVENT_CAT_ID;
                saveEvent.EVENT_DESC = evt.EVENT_DESC;
                saveEvent.OWNER_ID = evt.OWNER_ID;
                saveEvent.START_DATE = evt.START_DATE;
                saveEvent.END_DATE = evt.END_DATE;
                saveEvent.STATUS = evt.STATUS;
                saveEvent.NUM_GUESTS = evt.NUM_GUESTS;
                saveEvent.MIN_PARTICIPANTS = evt.MIN_PARTICIPANTS;
                saveEvent.MAX_PARTICIPANTS = evt.MAX_PARTICIPANTS;
                saveEvent.NEED_FLAG = evt.NEED_FLAG;
                // The EVENT_CAT navigation property is not copied; only the EVENT_CAT_ID key links
                // the category.
                saveEvent.VCL_ID = evt.VCL_ID;
                cntxt.SaveChanges();
                // Read only after SaveChanges, because an inserted row gets its database-generated
                // id when the insert runs; before that a new event's id is still 0.
                eventId = saveEvent.EVENT_ID;
            }
            evt.EVENT_ID = eventId;
            return eventId;
        }
        #endregion insert or update event

        public int EVENT_ID { get; set; }
        public string NAME { get; set; }
        public int EVENT_CAT_ID { get; set; }
        public string EVENT_DESC { get; set; }
        public int OWNER_ID { get; set; }
        public DateTime START_DATE { get; set; }
        public DateTime END_DATE { get; set; }
        public string STATUS { get; set; }
        public int NUM_GUESTS { get; set; }
        public int MIN_PARTICIPANTS { get; set; }
        public int MAX_PARTICIPANTS { get; set; }
        public bool NEED_FLAG { get; set; }
        public int VCL_ID { get; set; }

        public virtual EVENT_CAT EVENT_CAT { get; set; }
    }
}
