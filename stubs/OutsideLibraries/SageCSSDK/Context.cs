// Stand-in for SageCSSDK.Models, the maker's cloud-services SDK: an EF Core context on a SQLite file
// whose path is the environment variable SAGE_CS_DB, by default cloudservices.db in the working directory.
// Only the two tables and the members that SagePayDB uses.
using System;
using System.ComponentModel.DataAnnotations;
using Microsoft.EntityFrameworkCore;

namespace SageCSSDK.Models
{
    public class Context : DbContext
    {
        public Context()
        {
            Database.EnsureCreated();
        }

        public DbSet<tblYodleeFeedsRequest> tblYodleeFeedsRequests { get; set; }

        public DbSet<tblYodleeBankTransaction> tblYodleeBankTransactions { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            optionsBuilder.UseSqlite("Data Source=" + (Environment.GetEnvironmentVariable("SAGE_CS_DB") ?? "cloudservices.db"));
        }
    }

    public class tblYodleeFeedsRequest
    {
        [Key]
        public Guid FeedRequestID { get; set; }
        public Guid UserGuid { get; set; }
        public Guid BankAccGuid { get; set; }
        public int StatusID { get; set; }
        public DateTime? dtRequested { get; set; }
        public DateTime? dtRequestedCompleted { get; set; }
        public bool iActive { get; set; }
        public bool Completed { get; set; }
        public bool Imported { get; set; }
        public bool BMImported { get; set; }
        public DateTime? LastLiveStatusCheck { get; set; }
    }

    public class tblYodleeBankTransaction
    {
        public int ID { get; set; }
        public Guid FeedRequestID { get; set; }
        public Guid UserGuid { get; set; }
        public Guid BankAccGuid { get; set; }
        public double Amount { get; set; }
        public string Description { get; set; }
        public DateTime? TransDate { get; set; }
    }
}
