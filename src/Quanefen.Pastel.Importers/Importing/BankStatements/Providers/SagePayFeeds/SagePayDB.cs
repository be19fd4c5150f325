/*
 * Reads and writes feed requests and their bank transactions through Context, scoped to one
 * account by the service key given to the constructor. A caller stores a feed with SaveFeed, which
 * returns the new feed id, and then stores its transactions under that id with
 * SaveFeedTransaction. Feeds saved this way have BMImported false, so GetUnprocessedTransactions
 * returns their transactions. The two date getters return the latest stored dates for the key,
 * falling back to 100 days before now. Each method opens and disposes its own Context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SageCSSDK.Models;


namespace Quanefen.Pastel.Common.Importing.BankStatements.Providers.SagePayFeeds
{
    public class SagePayDB
    {
        /// <summary>
        /// Written as both BankAccGuid and UserGuid on every new row, and used as the BankAccGuid
        /// filter in every query.
        /// </summary>
        Guid serviceKey;

        int checkin;

        public SagePayDB(string sagePayGuid)
        {
            // Guid.Parse throws FormatException on text that isn't a GUID, so a bad key fails at
            // construction.
            serviceKey = Guid.Parse(sagePayGuid);
        }

        /// <summary>
        /// Copies only amount, description and date from each row. Nothing here sets BMImported, so
        /// the same rows come back on every call until it is changed elsewhere.
        /// </summary>
        public List<SageBankStatementTransaction> GetUnprocessedTransactions()
        {
            var result = new List<SageBankStatementTransaction>();

            using (var context = new Context())
            {
                foreach (var feed in context.tblYodleeFeedsRequests.Where(f => (f.BankAccGuid == serviceKey) && (f.BMImported==false)))
                {
                    result.AddRange(context.tblYodleeBankTransactions.Where(t => (t.FeedRequestID == feed.FeedRequestID)).Select(s=> new SageBankStatementTransaction
                    {
                        InclusiveAmount=(decimal)s.Amount,
                        Description=s.Description,
                        Date=s.TransDate.Value
                    }).ToList());
                }

            }

            return result;
        }          

        /// <summary>
        /// All rows are added first and then written with one SaveChanges call; feedRequestId
        /// should be the id that SaveFeed returned.
        /// </summary>
        public void SaveFeedTransaction(List<SageBankStatementTransaction> statementTransactions, Guid feedRequestId)
        {
            using (var context = new Context())
            {
                foreach(var st in statementTransactions)
                {
                    var transaction = new tblYodleeBankTransaction();

                    transaction.Amount = (double)st.InclusiveAmount;
                    transaction.Description = st.Description;
                    transaction.FeedRequestID = feedRequestId;
                    transaction.TransDate = st.Date;
                    transaction.BankAccGuid = serviceKey;
                    transaction.UserGuid = serviceKey;

                    context.tblYodleeBankTransactions.Add(transaction);
                }
                context.SaveChanges();
            }
        }        

        public Guid SaveFeed(DateTime requestDate, DateTime completedDate, DateTime statementDate)
        {
            Guid feedId = Guid.NewGuid();

            using (var context = new Context())
            {
                var newFeed = new tblYodleeFeedsRequest();
                newFeed.FeedRequestID = feedId;
                newFeed.UserGuid = serviceKey;
                newFeed.BankAccGuid = serviceKey;
                newFeed.StatusID = 3;
                newFeed.dtRequested = DateTime.Now;
                newFeed.dtRequestedCompleted = DateTime.Now;
                newFeed.iActive = true;
                newFeed.Completed = true;
                newFeed.Imported = true;
                newFeed.BMImported = false;
                // These assignments replace the DateTime.Now values set above, so the stored
                // request and completion dates are the caller's.
                newFeed.dtRequested = requestDate;
                newFeed.dtRequestedCompleted = completedDate;
                // statementDate is stored in LastLiveStatusCheck, which GetLastStatementImportDate
                // reads back.
                newFeed.LastLiveStatusCheck = statementDate;

                context.tblYodleeFeedsRequests.Add(newFeed);
                context.SaveChanges();
            }

            return feedId;
        }

        public DateTime GetLastImportDate()
        {

            DateTime result;
            try
            {

                using (var context = new Context())
                {
                    // Max over nullable values gives null when the key has no feeds, which selects
                    // the fallback.
                    var maxDt = context.tblYodleeFeedsRequests.Where(w => w.BankAccGuid == serviceKey).Max(m => m.dtRequestedCompleted);

                    if (maxDt == null)
                        result = DateTime.Now.AddDays(-100);
                    else
                        result = maxDt.Value;
                }
            }
            catch
            {
                // Any failure, such as an unreachable database, also yields the fallback instead
                // of throwing.
                result = DateTime.Now.AddDays(-100);
            }

            return result;
        }

        public DateTime GetLastStatementImportDate()
        {

            DateTime result;
            try
            {

                using (var context = new Context())
                {
                    // Works like GetLastImportDate, but over LastLiveStatusCheck.
                    var maxDt = context.tblYodleeFeedsRequests.Where(w => w.BankAccGuid == serviceKey).Max(m => m.LastLiveStatusCheck);

                    if (maxDt == null)
                        result = DateTime.Now.AddDays(-100);
                    else
                        result = maxDt.Value;
                }
            }
            catch
            {
                result = DateTime.Now.AddDays(-100);
            }

            return result;
        }
    }
}
