/*
 * Stores event categories through the Entity Framework context pellavan_dbEntities. saveEventCat
 * chooses update or insert by whether the id is positive, and each of those opens, saves and
 * disposes its own context. Insert stamps both dates itself, while update merges only non-blank or
 * non-negative values over the stored row. getAllCategories reads all rows back ordered by STATUS.
 * The same class is also the mapped entity, with its columns and navigation properties declared at
 * the end.
 */
namespace ElteNix.Models
{
    using ElteNix.Helpers;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;

    [MetadataType(typeof(eventCatMetadata))]
    public class EVENT_CAT
    {
        #region insert or update eventCategory
        /// <summary>
        /// An id of zero or below goes to insert, and the generated id is written back onto the
        /// argument. A positive id goes to update, whose return value is dropped, so the result is
        /// just the id the caller passed.
        /// </summary>
        public int saveEventCat(EVENT_CAT evtCat)
        {
            int saveStatus = 0;

            if (evtCat.EVENT_CAT_ID > 0)
            {
                updateEventCat(evtCat);
            }
            else
            {
                evtCat.EVENT_CAT_ID = insertEventCat(evtCat);
            }
            saveStatus = evtCat.EVENT_CAT_ID;

            return saveStatus;
        }
        #endregion insert or update event category

        #region insert event category
        public int insertEventCat(EVENT_CAT evtCat)
        {
            int saveStatus = 0;
            using (pellavan_dbEntities db = new pellavan_dbEntities())
            {
                EVENT_CAT newEvtCat = new EVENT_CAT
                {
                    EVENT_CAT_NAME = evtCat.EVENT_CAT_NAME,
                    EVENT_CAT_DESC = evtCat.EVENT_CAT_DESC,
                    LOGO = evtCat.LOGO,
                    STATUS = evtCat.STATUS,
                    CREATED_DATE = createDate.getCreateDate(),
                    NEED_FLAG = evtCat.NEED_FLAG,
                    VCL_ID = evtCat.VCL_ID,
                    LAST_MOD_DATE = createDate.getCreateDate()
                };
                db.EVENT_CAT.Add(newEvtCat);
                db.SaveChanges();
                // The key is read only after SaveChanges, so any value the store generates for it
                // is present; the caller's EVENT_CAT_ID is ignored here.
                saveStatus = newEvtCat.EVENT_CAT_ID;
            }
            return saveStatus;
        }
        #endregion insert event category

        #region update event category
        public int updateEventCat(EVENT_CAT evtCat)
        {
            int saveStatus = 0;
            using (pellavan_dbEntities db = new pellavan_dbEntities())
            {
                // An id with no stored row adds a new one, as VOLUNTEER_CONTROL_LIST.updateVCL does.
                EVENT_CAT newEvtCat = db.EVENT_CAT.Find(evtCat.EVENT_CAT_ID) ?? db.EVENT_CAT.Add(new EVENT_CAT());
                // Null or empty strings keep the stored value instead of copying a blank value.
                if (!string.IsNullOrEmpty(evtCat.EVENT_CAT_NAME))
                {
                    newEvtCat.EVENT_CAT_NAME = evtCat.EVENT_CAT_NAME;
                }
                if (!string.IsNullOrEmpty(evtCat.EVENT_CAT_DESC))
                {
                    newEvtCat.EVENT_CAT_DESC = evtCat.EVENT_CAT_DESC;
                }
                if (!string.IsNullOrEmpty(evtCat.LOGO))
                {
                    newEvtCat.LOGO = evtCat.LOGO;
                }
                if (!string.IsNullOrEmpty(evtCat.STATUS))
                {
                    newEvtCat.STATUS = evtCat.STATUS;
                }
                // A bool cannot mark itself as absent, so NEED_FLAG is always copied: false from
                // the caller overwrites a stored true.
                newEvtCat.NEED_FLAG = evtCat.NEED_FLAG;
               
                // Zero is copied; only a negative VCL_ID keeps the stored value.
                if (evtCat.VCL_ID >= 0)
                {
                    newEvtCat.VCL_ID = evtCat.VCL_ID;
                }


                // CREATED_DATE is taken from the caller with no check, so a caller that left it
                // unset writes DateTime's default value; only LAST_MOD_DATE is stamped here.
                newEvtCat.CREATED_DATE = evtCat.CREATED_DATE;
                newEvtCat.LAST_MOD_DATE = createDate.getCreateDate();
                db.SaveChanges();
                // Returns the caller's id rather than reading it back from newEvtCat.
                saveStatus = evtCat.EVENT_CAT_ID;
            }
            return saveStatus;
        }
        #endregion update event category

        #region get all categories
        public List<EVENT_CAT> getAllCategories()
        {
            List<EVENT_CAT> evtCats = new List<EVENT_CAT>();

            using (pellavan_dbEntities db = new pellavan_dbEntities())
            {
                // ToList runs the query before the context is disposed. The sort is on the STATUS
                // string as the database compares it, and an empty table yields an empty list.
                evtCats = db.EVENT_CAT.OrderBy(ec => ec.STATUS).ToList();

            }

            return evtCats;
        }
        #endregion

        /// <summary>
        /// saveEventCat treats a value above zero as an existing row and zero or below as new.
        /// </summary>
        public int EVENT_CAT_ID { get; set; }
        public string EVENT_CAT_NAME { get; set; }
        public string EVENT_CAT_DESC { get; set; }
        public string LOGO { get; set; }
        public string STATUS { get; set; }
        public DateTime CREATED_DATE { get; set; }
        public DateTime LAST_MOD_DATE { get; set; }
        public bool NEED_FLAG { get; set; }
        public int VCL_ID { get; set; }

        /// <summary>
        /// Virtual would let Entity Framework create lazy-loading proxies, but the context turns
        /// them off: on items from getAllCategories these stay null.
        /// </summary>
        public virtual ICollection<EVENT> EVENTs { get; set; }
        public virtual VOLUNTEER_CONTROL_LIST VOLUNTEER_CONTROL_LIST { get; set; }
        public virtual ICollection<USER_EVENT_PREF> USER_EVENT_PREF { get; set; }
    }
}
