/*
 * Exposes HTTP GET Web API actions that search users and events; each action creates an empty view
 * model, hands the query to it, and returns the list it produces.
 */
using ElteNix.Models;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Http;

namespace ElteNix.Controllers
{
    public class SearchController : ApiController
    {

        [HttpGet]
        public List<UserViewModel> searchUsers(string name)
        {
            UserViewModel user = new UserViewModel();
            List<UserViewModel> findUsers = new List<UserViewModel>();
            findUsers = user.findUsers(name);
            return findUsers;
        }

        /// <summary>
        /// Searches events by name only, without any date range.
        /// </summary>
        [HttpGet]
        public List<eventViewModel> searchEvent(string eventNameOnly)
        {
            List<eventViewModel> events = new List<eventViewModel>();
            eventViewModel eventvm = new eventViewModel();
            events = eventvm.getEventsVM(eventNameOnly);
            return events;
        }

        /// <summary>
        /// Filters events by name together with the fromDate to toDate range in one query.
        /// </summary>
        [HttpGet]
        public List<eventViewModel> searchEventsAll(string eventName, DateTime fromDate, DateTime toDate)
        {
            List<eventViewModel> events = new List<eventViewModel>();
            eventViewModel eventvm = new eventViewModel();
            events = eventvm.getEvent(eventName, fromDate, toDate);
            return events;
        }

        /// <summary>
        /// The distinct names fromDate1 and toDate1 keep this date-only search apart from
        /// searchEventsAll when Web API matches query-string parameters to actions.
        /// </summary>
        [HttpGet]
        public List<eventViewModel> searchEvents(DateTime fromDate1, DateTime toDate1)
        {
            List<eventViewModel> events = new List<eventViewModel>();
            eventViewModel eventvm = new eventViewModel();
            events = eventvm.getEvents(fromDate1, toDate1);
            return events;
        }
        
    }

}
