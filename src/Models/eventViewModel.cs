/*
 * Static and instance query helpers for events, event categories, signups and users, each opening
 * its own pellavan_dbEntities context for a single operation. Read methods run their LINQ query
 * and call ToList while the context is still open, so results are fully loaded before the using
 * block disposes it. Several reads join EVENTs to EVENT_CAT and wrap each pair in an
 * eventViewModel, while others return plain entity lists. Delete methods first load the row
 * through the new context, because Remove only accepts an entity tracked by the same context, and
 * then call SaveChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace ElteNix.Models
{
    /// <summary>
    /// Bundles an event with its category, an optional signup row and a VCL view model list; each
    /// query fills only some of these members.
    /// </summary>
    public class eventViewModel
    {
        public EVENT eventItem { get; set; }
        public EVENT_CAT eventCat { get; set; }
        public EVENT_SIGNUP eventSignUp { get; set; }
        public List<VCLViewModel> VCLViewModels { get; set; }

        /// <summary>
        /// Returns every category unfiltered.
        /// </summary>
        public static List<EVENT_CAT> getEventCatForDropdown()
        {
            List<EVENT_CAT> eCat = new List<EVENT_CAT>();

            using (pellavan_dbEntities db = new pellavan_dbEntities())
            {
                eCat = db.EVENT_CAT.ToList();
            }

            return eCat;
        }
        
        public List<eventViewModel> getUpcomingEvents()
        {
            List<eventViewModel> list = new List<eventViewModel>();
            using (pellavan_dbEntities db = new pellavan_dbEntities())
            {
                // This is an inner join, so an event whose EVENT_CAT_ID has no category row is
                // left out. Selection is on STATUS equal to "Active" alone; no date is compared.
                IQueryable<eventViewModel> vm = from e in db.EVENTs join ec in db.EVENT_CAT on e.EVENT_CAT_ID equals ec.EVENT_CAT_ID where e.STATUS == "Active" select new eventViewModel() { eventItem = e, eventCat = ec };
                list = vm.ToList();
            }

            return list;
        }

        /// <summary>
        /// Returns a new view model even when no event has this ID, in which case eventItem is
        /// null; eventCat is never set here.
        /// </summary>
        public eventViewModel getEvent(int id)
        {
            eventViewModel eVM = new eventViewModel();
            using (pellavan_dbEntities db = new pellavan_dbEntities())
            {
                EVENT e = (from ev in db.EVENTs
                           where ev.EVENT_ID == id
                           select ev).FirstOrDefault();

                eVM.eventItem = e;
            }

            return eVM;
        }

        public List<EVENT> getEvent(string eSearch)
        {
            using (pellavan_dbEntities db = new pellavan_dbEntities())
            {
                IQueryable<EVENT> e = from queryE in db.EVENTs
                                      select queryE;
                // Contains becomes a substring match in the database query, so any event whose
                // NAME holds eSearch anywhere is returned.
                e = e.Where(s => s.NAME.Contains(eSearch));
                return e.ToList();
            }
        }

        public List<eventViewModel> getEvent(string eSearch, DateTime startDate, DateTime endDate)
        {
            List<eventViewModel> list = new List<eventViewModel>();
            using (pellavan_dbEntities db = new pellavan_dbEntities())
            {
                // Both bounds are inclusive and the event must lie wholly inside the window. For a
                // window of 1 to 31 March, an event running 30 March to 2 April is excluded
                // because its END_DATE passes endDate.
                IQueryable<eventViewModel> vm = from e in db.EVENTs join ec in db.EVENT_CAT on e.EVENT_CAT_ID equals ec.EVENT_CAT_ID where e.NAME.Contains(eSearch) && e.START_DATE >= startDate && e.END_DATE <= endDate select new eventViewModel() { eventItem = e, eventCat = ec};

                list = vm.ToList();
            }

            return list;
        }

        public List<eventViewModel> getEvents(DateTime startDate, DateTime endDate)
        {
            List<eventViewModel> list = new List<eventViewModel>();
            using (pellavan_dbEntities db = new pellavan_dbEntities())
            {
                // Same whole-event window as the name search, without the name condition;
                // uncategorized events drop out through the join.
                IQueryable<eventViewModel> vm = from e in db.EVENTs join ec in db.EVENT_CAT on e.EVENT_CAT_ID equals ec.EVENT_CAT_ID where e.START_DATE >= startDate && e.END_DATE <= endDate select new eventViewModel() { eventItem = e, eventCat = ec };

                list = vm.ToList();
            }

            return list;
        }

        /// <summary>
        /// Joins signups to users by USER_ID. The event argument is used only for its EVENT_ID, and
        /// a user with two signup rows for the event appears twice.
        /// </summary>
        public List<USER> getEventUsers(EVENT e)
        {
            using (pellavan_dbEntities db = new pellavan_dbEntities())
            {
                List<USER> Users = (from es in db.EVENT_SIGNUP where es.EVENT_ID == e.EVENT_ID join eu in db.USERs on es.USER_ID equals eu.USER_ID select eu).ToList();
                return Users;
            }
        }

        /// <summary>
        /// Same query as the overload taking an EVENT, keyed directly by ID.
        /// </summary>
        public List<USER> getEventUsers(int eID)
        {
            using (pellavan_dbEntities db = new pellavan_dbEntities())
            {
                List<USER> Users = (from es in db.EVENT_SIGNUP where es.EVENT_ID == eID join eu in db.USERs on es.USER_ID equals eu.USER_ID select eu).ToList();
                return Users;
            }
        }

        /// <summary>
        /// Substring match on USERNAME.
        /// </summary>
        public List<USER> getUsers(string name)
        {
            using (pellavan_dbEntities db = new pellavan_dbEntities())
            {
                List<USER> Users = (from u in db.USERs
                                    where u.USERNAME.Contains(name)
                                    select u).ToList();


                return Users;
            }
        }

        public List<EVENT> userEvents(USER user)
        {
            using (pellavan_dbEntities db = new pellavan_dbEntities())
            {
                // Keeps only events whose START_DATE is at or after the current time, regardless
                // of STATUS.
                List<EVENT> events = (from e in db.EVENT_SIGNUP
                                      where e.USER_ID == user.USER_ID
                                      join eu in db.EVENTs on e.EVENT_ID equals eu.EVENT_ID
                                      where eu.START_DATE >= System.DateTime.Now
                                      select eu).ToList();

                return events;
            }
        }

        public List<eventViewModel> userEvents(int ID)
        {
            using (pellavan_dbEntities db = new pellavan_dbEntities())
            {
                // Keeps only signups of this user to events with STATUS "Active", with no date
                // limit. The category comes from the event's EVENT_CAT navigation property, and
                // the signup row is included.
                IQueryable<eventViewModel> events = from es in db.EVENT_SIGNUP join e in db.EVENTs on es.EVENT_ID equals e.EVENT_ID where es.USER_ID == ID && e.STATUS == "Active" select new eventViewModel() { eventItem = e, eventSignUp = es, eventCat = e.EVENT_CAT };

                return events.ToList();
            }
        }

        /// <summary>
        /// Returns false when no category has this ID, and true once the delete is saved.
        /// </summary>
        public bool RemoveEventCategory(int ID)
        {
            bool result = false;
            using (pellavan_dbEntities db = new pellavan_dbEntities())
            {
                // FirstOrDefault yields null for an unknown ID, and false is returned.
                EVENT_CAT eCatToRemove = (from e in db.EVENT_CAT
                                          where e.EVENT_CAT_ID == ID
                                          select e).FirstOrDefault();
                if (eCatToRemove == null)
                {
                    return result;
                }

                db.EVENT_CAT.Remove(eCatToRemove);
                db.SaveChanges();
                // True is set only after SaveChanges returns; a failure to save surfaces as an
                // exception.
                result = true;
            }
            return result;
        }

        public List<EVENT_CAT> SearchEventCategory(string eventCategoryName)
        {
            using (pellavan_dbEntities db = new pellavan_dbEntities())
            {

                // Substring match on EVENT_CAT_NAME.
                List<EVENT_CAT> eventCategories = (from eventCategory in db.EVENT_CAT
                                                   where eventCategory.EVENT_CAT_NAME.Contains(eventCategoryName)
                                                   select eventCategory).ToList();

                return eventCategories;
            }
        }

        /// <summary>
        /// Looks the category up again by ID rather than removing ec itself, since ec is not
        /// tracked by the context created here.
        /// </summary>
        public bool RemoveEventCategory(EVENT_CAT ec)
        {
            bool result = false;
            using (pellavan_dbEntities db = new pellavan_dbEntities())
            {
                EVENT_CAT eCatToRemove = (from e in db.EVENT_CAT
                                          where e.EVENT_CAT_ID == ec.EVENT_CAT_ID
                                          select e).FirstOrDefault();
                if (eCatToRemove == null)
                {
                    return result;
                }

                db.EVENT_CAT.Remove(eCatToRemove);
                db.SaveChanges();
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Marks every signup of the user for removal and commits them with one SaveChanges call,
        /// so they are deleted together.
        /// </summary>
        public void RemoveFromAllEvents(USER user)
        {
            using (pellavan_dbEntities db = new pellavan_dbEntities())
            {
                List<EVENT_SIGNUP> es = (from eventSignUps in db.EVENT_SIGNUP
                                         where eventSignUps.USER_ID == user.USER_ID
                                         select eventSignUps).ToList();

                foreach (EVENT_SIGNUP item in es)
                {
                    db.EVENT_SIGNUP.Remove(item);
                }

                db.SaveChanges();
            }
        }

        public void DeleteEvent(int id)
        {
            using (pellavan_dbEntities db = new pellavan_dbEntities())
            {
                // The event is loaded first because Remove needs an instance tracked by this
                // context.
                EVENT e = (from events in db.EVENTs
                           where events.EVENT_ID == id
                           select events).FirstOrDefault();

                db.EVENTs.Remove(e);
                db.SaveChanges();
            }
        }

        public void DeleteEvent(EVENT e)
        {
            using (pellavan_dbEntities db = new pellavan_dbEntities())
            {
                // As with the ID overload, only e.EVENT_ID is used to find the tracked row to
                // remove.
                EVENT eventToRemove = (from existEvent in db.EVENTs
                                       where existEvent.EVENT_ID == e.EVENT_ID
                                       select existEvent).FirstOrDefault();

                db.EVENTs.Remove(eventToRemove);
                db.SaveChanges();
            }
        }

        public eventViewModel SaveEvent(eventViewModel eventItem)
        {
            // Persistence is delegated to EVENT.SaveEvent. The same view model reference is
            // returned, so any change that call makes to eventItem is visible to the caller.
            eventItem.eventItem.SaveEvent(eventItem.eventItem);
            return eventItem;
        }

        public List<eventViewModel> getEventsVM(string sSearch)
        {
            using (pellavan_dbEntities db = new pellavan_dbEntities())
            {
                // No join is made, so eventCat stays null, and events of any status are returned.
                var e = from s in db.EVENTs where s.NAME.Contains(sSearch) select new eventViewModel() { eventItem = s } ;
                return e.ToList();
            }
        }

    }
}
