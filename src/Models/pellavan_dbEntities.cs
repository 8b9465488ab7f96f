/*
 * The Entity Framework context over the connection string named pellavan_dbEntities. It has one
 * DbSet per entity, table names equal to class names, and keys set by hand. SaveEvent and SaveUser
 * each create and dispose their own instance per call.
 */
namespace ElteNix.Models
{
    using System.Data.Entity;
    using System.Data.Entity.ModelConfiguration.Conventions;

    public class pellavan_dbEntities : DbContext
    {
        /// <summary>
        /// The name= form requires that connection string in the configuration file; EF throws
        /// instead of creating a database by convention when it is missing.
        /// </summary>
        public pellavan_dbEntities()
            : base("name=pellavan_dbEntities")
        {
            // Entities are read after their context is disposed (views, the search API): no lazy-loading proxies.
            Configuration.ProxyCreationEnabled = false;
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Table names are the entity names; the keys do not follow EF's naming convention.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
            // Each entity the DbSets expose has its key set here. An entity added without HasKey
            // would fail model validation for having no key.
            modelBuilder.Entity<EVENT>().HasKey(e => e.EVENT_ID);
            modelBuilder.Entity<EVENT_CAT>().HasKey(e => e.EVENT_CAT_ID);
            modelBuilder.Entity<EVENT_SIGNUP>().HasKey(e => e.SIGNUP_ID);
            modelBuilder.Entity<USER>().HasKey(e => e.USER_ID);
            modelBuilder.Entity<USER_CONTACT>().HasKey(e => e.USER_CONTACT_ID);
            modelBuilder.Entity<USER_ROLE>().HasKey(e => e.USER_ROLE_ID);
            modelBuilder.Entity<USER_EVENT_PREF>().HasKey(e => e.PREF_ID);
            modelBuilder.Entity<FAMILY>().HasKey(e => e.FAMILY_ID);
            modelBuilder.Entity<ORGANIZATION>().HasKey(e => e.ORG_ID);
            modelBuilder.Entity<VOLUNTEER_CONTROL_LIST>().HasKey(e => e.VCL_ID);
            modelBuilder.Entity<VCL_MEMBERS>().HasKey(e => e.VCL_MEMBER_ID);
        }

        /// <summary>
        /// Property names vary in form (EVENTs, FAMILies, EVENT_CAT), but with pluralization
        /// removed each table is named after its class, e.g. EVENT, FAMILY and USER, as the tests'
        /// SQL uses.
        /// </summary>
        public virtual DbSet<EVENT> EVENTs { get; set; }
        public virtual DbSet<EVENT_CAT> EVENT_CAT { get; set; }
        public virtual DbSet<EVENT_SIGNUP> EVENT_SIGNUP { get; set; }
        public virtual DbSet<USER> USERs { get; set; }
        public virtual DbSet<USER_CONTACT> USER_CONTACT { get; set; }
        public virtual DbSet<USER_ROLE> USER_ROLE { get; set; }
        public virtual DbSet<USER_EVENT_PREF> USER_EVENT_PREF { get; set; }
        public virtual DbSet<FAMILY> FAMILies { get; set; }
        public virtual DbSet<ORGANIZATION> ORGANIZATIONs { get; set; }
        public virtual DbSet<VOLUNTEER_CONTROL_LIST> VOLUNTEER_CONTROL_LIST { get; set; }
        public virtual DbSet<VCL_MEMBERS> VCL_MEMBERS { get; set; }
    }
}
