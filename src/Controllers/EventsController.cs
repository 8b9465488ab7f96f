/*
 * An ASP.NET MVC controller for event pages: lists of upcoming events, single events, the
 * signed-in user's signups, and saving events, event categories and VCL records. Most actions
 * first read Session["userid"] and send a caller without it to the Security controller's Login
 * action with a message. Data work is handed to model classes (eventViewModel, EVENT_SIGNUP,
 * EVENT, EVENT_CAT, VCLViewModel), whose methods are called on a new instance. Only signup lookup
 * and removal use a pellavan_dbEntities context here. Signup and DeleteSignup both end by
 * redirecting to UserEvents, which lists events for the session user id.
 */
using ElteNix.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Data;
using ElteNix;

namespace ElteNix.Controllers
{
    public class EventsController : Controller
    {
        // GET: Events
        public ActionResult Index()
        {
            // A missing session user id counts as not logged in; the msg value goes to Login as a
            // route value.
            if (Session["userid"] == null)
            {
                ViewBag.Message = "Please sign in";
                return RedirectToAction("Login", "Security", new { msg = "Please login to continue" });
            }
            else
            {
                eventViewModel model = new eventViewModel();
                List<eventViewModel> eventviewmodelList = new List<eventViewModel>();
                // getUpcomingEvents returns a new list, so the empty list made above is replaced,
                // not filled.
                eventviewmodelList = model.getUpcomingEvents();
                return View(eventviewmodelList);
            }
        }

        /// <summary>
        /// Builds the same upcoming-event list as Index and Dashboard; only the view that renders
        /// it differs.
        /// </summary>
        public ActionResult Portal()
        {
            if (Session["userid"] == null)
            {                
                ViewBag.Message = "Please sign in";
                return RedirectToAction("Login", "Security", new { msg = "Please login to continue" });
            }
            else
            {
                eventViewModel model = new eventViewModel();
                List<eventViewModel> eventviewmodelList = new List<eventViewModel>();
                eventviewmodelList = model.getUpcomingEvents();
                return View(eventviewmodelList);
            }
        }

        public ActionResult EventItem()
        {
            eventViewModel model = new eventViewModel();
            int eventid = 0;
            // A missing or non-numeric EventId makes TryParse fail, so the id falls back to 0; for
            // example, EventId "abc" leads to getEvent(0).
            if (!int.TryParse(Request["EventId"], out eventid))
            { eventid = 0;}
            model = model.getEvent(eventid);            
            return View(model);
        }
        
        /// <summary>
        /// Inside this action, View(model) resolves to the base Controller.View(object) overload,
        /// because model is an eventViewModel and not an int.
        /// </summary>
        public ActionResult View(int id)
        {
            eventViewModel model = new eventViewModel();
            model = model.getEvent(id);
            return View(model);
        }
        public ActionResult Add()
        {
            // Add and Edit share the "Form" view; Add passes no model, while Edit passes the
            // loaded event.
            return View("Form");
        }
        public ActionResult Edit(int id)
        {
            eventViewModel model = new eventViewModel();
            model = model.getEvent(id);
            return View("Form",model);
        }

        public ActionResult DeleteSignup(int id)
        {
            // Convert.ToInt32 turns a null session value into 0, so the lookup below then matches
            // rows with USER_ID 0.
            int uid = Convert.ToInt32(Session["userid"]);
            EVENT_SIGNUP _modelToDelete = new EVENT_SIGNUP();
            using(pellavan_dbEntities _db = new pellavan_dbEntities())
            {
                // FirstOrDefault gives null when the user has no signup for this event; when there
                // are several, only the first match is removed.
                _modelToDelete = _db.EVENT_SIGNUP.Where(u => u.USER_ID == uid && u.EVENT_ID == id).FirstOrDefault();
                if (_modelToDelete != null)
                {
                    _db.EVENT_SIGNUP.Remove(_modelToDelete);
                    _db.SaveChanges();
                }
            }
            return RedirectToAction("UserEvents", "Events");
        }
        public ActionResult Signup(int id)
        {
            if (Session["userid"] == null)
            {
                ViewBag.Message = "Please sign in";
                return RedirectToAction("Login", "Security", new { msg = "Please login to continue" });
            }
            else
            {
                string userID = Session["userid"].ToString();
                // The session value is stored as an object, so it is read as a string and then
                // converted to int for the duplicate check and the new row.
                if (!alreadySignedUp(id, Convert.ToInt32(userID)))
                {
                    EVENT_SIGNUP _model = new EVENT_SIGNUP();
                    _model.USER_ID = Convert.ToInt32(userID);
                    _model.EVENT_ID = id;
                    // New signups start with STATUS "Active"; the duplicate check above ignores
                    // STATUS.
                    _model.STATUS = "Active";
                    _model.InsertEventSignUp(_model);
                    TempData["Message"] = "You are signed up";
                }
                else
                {
                    TempData["Message"] = "You are already signed up for this event.";
                }
                // TempData keeps the message across this redirect so UserEvents can show it.
                return RedirectToAction("UserEvents");

            }
        }
        public Boolean alreadySignedUp(int EventID, int UserID)
        {
            using (pellavan_dbEntities _db = new pellavan_dbEntities())
            {
                // The two Where filters act as one AND condition, so any row matching both event
                // and user counts as already signed up.
                if(_db.EVENT_SIGNUP.Where(es=>es.EVENT_ID == EventID).Where(es=>es.USER_ID == UserID).Count()>0)
                { return true; }
                else
                { return false; }
            }
        }

        [HttpPost]
        public ActionResult SaveEvent()
        {
            if (Session["userid"] == null)
            {
                return RedirectToAction("Login", "Security", new { msg = "Please login to continue" });
            }
            EVENT _event = new EVENT();

            _event.NAME = Request["eventName"];
            // int.Parse throws on a missing or non-numeric field, and so do the other int.Parse
            // and DateTime.Parse calls here, so the save needs every one of these form fields.
            _event.EVENT_CAT_ID = int.Parse(Request["eventCategory"]);
            _event.EVENT_DESC = Request["eventDescription"];
            _event.OWNER_ID = Convert.ToInt32(Session["userid"]);
            // DateTime.Parse reads the posted text using the server's current culture.
            _event.START_DATE = DateTime.Parse(Request["eventStartDate"]);
            _event.END_DATE = DateTime.Parse(Request["eventEndDate"]);
            _event.STATUS = "Active";
            _event.NUM_GUESTS = 0;
            _event.MIN_PARTICIPANTS = int.Parse(Request["eventMinParticipants"]);
            _event.MAX_PARTICIPANTS = int.Parse(Request["eventMaxParticipants"]);
            // NEED_FLAG is true only when the posted value is exactly "1"; any other value, or
            // none, gives false.
            _event.NEED_FLAG = Request["eventIsNeed"] == "1";
            _event.VCL_ID = int.Parse(Request["eventVLC"]);
            // An empty or missing eventId gives EVENT_ID 0; otherwise the posted id is passed on
            // to SaveEvent.
            _event.EVENT_ID = string.IsNullOrEmpty(Request["eventId"]) ? 0 : int.Parse(Request["eventId"]);

            _event.SaveEvent(_event);

            return RedirectToAction("Index", "Events");
        }

        public ActionResult Dashboard()
        {
            if (Session["userid"] == null)
            {
                ViewBag.Message = "Please sign in";
                return RedirectToAction("Login", "Security", new { msg = "Please login to continue" });
            }
            else
            {
                eventViewModel model = new eventViewModel();
                List<eventViewModel> eventviewmodelList = new List<eventViewModel>();
                eventviewmodelList = model.getUpcomingEvents();
                return View(eventviewmodelList);
            }
        }

        public ActionResult CategoryDashboard()
        {
            if (Session["userid"] == null)
            {
                ViewBag.Message = "Please sign in";
                return RedirectToAction("Login", "Security", new { msg = "Please login to continue" });
            }
            else
            {
                // getAllCategories is an instance method, so a blank EVENT_CAT is created only to
                // call it.
                EVENT_CAT model = new EVENT_CAT();
                List<EVENT_CAT> eventCatList = new List<EVENT_CAT>();
                eventCatList = model.getAllCategories();
                return View("CategoryDashboard", eventCatList);
            }
        }

        public ActionResult AddCategory()
        {
            EVENT_CAT model = new EVENT_CAT();
            return View("CategoryForm", model);
        }

        /// <summary>
        /// Passes a fresh, empty EVENT_CAT to the form, the same way AddCategory does.
        /// </summary>
        public ActionResult EditCategory()
        {
            EVENT_CAT model = new EVENT_CAT();
            return View("CategoryForm", model);
        }

        public ActionResult SaveCategory()
        {
            if (Session["userid"] == null)
            {
                return RedirectToAction("Login", "Security", new { msg = "Please login to continue" });
            }
            EVENT_CAT eCat = new EVENT_CAT();
            eCat.EVENT_CAT_NAME = Request["name"];
            eCat.EVENT_CAT_DESC = Request["description"];
            eCat.STATUS = Request["status"];
            // An empty vclList selection gives VCL_ID 0.
            eCat.VCL_ID = string.IsNullOrEmpty(Request["vclList"]) ? 0 : int.Parse(Request["vclList"]);

            eCat.saveEventCat(eCat);

            // Renders the dashboard directly with a freshly loaded category list rather than
            // redirecting.
            return View("CategoryDashboard", eCat.getAllCategories());
        }

        public ActionResult VCLDashboard()
        {
            if (Session["userid"] == null)
            {
                ViewBag.Message = "Please sign in";
                return RedirectToAction("Login", "Security", new { msg = "Please login to continue" });
            }
            else
            {
                VCLViewModel model = new VCLViewModel();
                List<VCLViewModel> vclList = new List<VCLViewModel>();
                vclList = model.getVCLs();
                return View("VCLDashboard", vclList);
            }
        }

        public ActionResult AddVCL()
        {
            VCLViewModel model = new VCLViewModel();
            // VCL and VCLMembers are set up so the form gets a non-null list header and an empty
            // member list.
            model.VCL = new VOLUNTEER_CONTROL_LIST();
            model.VCLMembers = new List<VCL_MEMBERS>();
            return View("VCLForm", model);
        }

        public ActionResult EditVCL()
        {
            VCLViewModel model = new VCLViewModel();
            return View("VCLForm", model);
        }

        public ActionResult SaveVCL()
        {
            if (Session["userid"] == null)
            {
                return RedirectToAction("Login", "Security", new { msg = "Please login to continue" });
            }
            VCLViewModel vm = new VCLViewModel();
            vm.VCL = new VOLUNTEER_CONTROL_LIST();
            vm.VCLMembers = new List<VCL_MEMBERS>();
            vm.VCL.LIST_DESC = Request["list_desc"];            
            vm.VCL.STATUS = Request["status"];

            System.Collections.Specialized.NameValueCollection nv = Request.Form;
            string[] allKeyAry = nv.AllKeys;
            // Loops by index over the form fields; nv[i] is the value at that index, not the key.
            for (int i = 0; i < allKeyAry.Length; i++)
            {
                // Any field value containing "memberList_" counts as a member entry. The value is
                // split on '_' and its third segment is the user id: "memberList_3_17" splits into
                // ["memberList","3","17"], giving USER_ID 17. A value with fewer than three
                // segments makes s[2] throw.
                if(nv[i].Contains("memberList_"))
                {                    
                    string[] s = nv[i].Split('_');
                    VCL_MEMBERS member = new VCL_MEMBERS();
                    member.STATUS = "Active";
                    member.USER_ID = int.Parse(s[2]);
                    vm.VCLMembers.Add(member);
                }
            }
            // The list header and every member gathered above are saved together in one
            // saveVCLList call.
            vm.saveVCLList(vm);

            return View("VCLDashboard", vm.getVCLs());
        }

        public ActionResult UserEvents()
        {
            if (Session["userid"] == null)
            {
                ViewBag.Message = "Please sign in";
                return RedirectToAction("Login", "Security", new { msg = "Please login to continue" });
            }
            else
            {
                int uid = Convert.ToInt32(Session["userid"]);
                eventViewModel model = new eventViewModel();
                List<eventViewModel> eventviewmodelList = new List<eventViewModel>();
                // userEvents gets the events for this session user id, the same list Signup and
                // DeleteSignup send the user back to.
                eventviewmodelList = model.userEvents(uid);
                return View(eventviewmodelList);
            }
        }

    }
}
