/*
 * Fetches Netcash merchant statements and transaction-type lists over SOAP through the generated
 * NIWS_NIFClient. The endpoint comes from NETCASH_NIF_URL or a built-in address. Each fetch is a
 * two-step exchange: a Request call returns either an error code or a token, and a Retrieve call
 * with that token returns the text. GetBankStatements walks one day at a time from the day after
 * the last recorded import up to yesterday. It records each fetched day through VistaDBHelper and
 * gathers the parsed transactions. It then syncs any new transaction types into the local store,
 * unless StatementData.sdf exists or the database version is 18 or lower.
 */
using Sage.Pastel.Persistence;
using Quanefen.Pastel.Common.Importing.BankStatements.Providers.SagePayFeeds.ExtensionMethods;
using Quanefen.Pastel.Common.Importing.BankStatements.Providers.SagePayFeeds.Services.NIF;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;

namespace Quanefen.Pastel.Common.Importing.BankStatements.Providers.SagePayFeeds
{
    public class AutoSagePayFeedsParser
    {
        private BasicHttpBinding binding;
        private EndpointAddress remoteAddress;
        private readonly string serviceKey;

        public AutoSagePayFeedsParser(string serviceKey)
        {
            this.serviceKey = serviceKey;
            // The environment variable, when set, replaces the default service address.
            remoteAddress = new EndpointAddress(Environment.GetEnvironmentVariable("NETCASH_NIF_URL") ?? "https://ws.netcash.co.za/niws/niws_NIF.svc");
            // Transport security is used only for an https address, so an http address from
            // NETCASH_NIF_URL gets an unsecured binding.
            binding = new BasicHttpBinding(remoteAddress.Uri.Scheme == Uri.UriSchemeHttps ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None)
            {
                Name = "BasicHttpBinding_INIWS_NIF"
            };
        }

        public string RetrieveTransactionTypes()
        {
            try
            {
                // A fresh client is opened per call and disposed by the using block when the call
                // ends.
                using (var api = new NIWS_NIFClient(binding, remoteAddress))
                {
                    string requestTransactionTypes = api.RequestTransactionTypes(serviceKey);

                    // Codes 100, 101, 102 and 200 become exceptions; any other reply is taken as
                    // the token for the Retrieve call. Only code 100 raises
                    // SagePayStatementException, and its true flag is later carried as
                    // IsServiceDefinedError.
                    switch (requestTransactionTypes)
                    {
                        case "100":
                            throw new SagePayStatementException("An error has occurred and no transactions have been fetched. Authentication failure." + Environment.NewLine +
                            "Ensure that the service key in the method call is correct.", true);
                        case "101":
                            throw new Exception("Date format error.");
                        case "102":
                            throw new Exception("Invalid date. Full daily statement not available for the requested date.");
                        case "200":
                            throw new Exception("General code exception. Please contact Netcash Technical Support.");
                    }

                    string retrieveTransactionTypes = api.RetrieveTransactionTypes(serviceKey, requestTransactionTypes);
                    switch (retrieveTransactionTypes)
                    {
                        // Both replies become an empty string, which splits into no lines for
                        // ParseTransactionTypes.
                        case "FILE NOT READY":
                        case "NO CHANGE":
                            return "";
                        default:
                            return retrieveTransactionTypes;
                    }
                }
            }
            catch(SagePayStatementException ex)
            {
                throw ex;
            }
            catch (TimeoutException ex)
            {
                // Timeouts and unreachable endpoints are rewrapped with a user-facing message,
                // with the original kept as the inner exception.
                throw new Exception("There was no response in the allocated time and not all transactions have been fetched." + Environment.NewLine +
                    "Connection Timed Out. Please try again.", ex);
            }
            catch (EndpointNotFoundException ex)
            {
                throw new Exception("An error has occurred while communicating with Netcash and not all transactions have been fetched." + Environment.NewLine +
                    "Please check your internet connection.", ex);
            }
            catch (Exception ex)
            {
                // The plain exceptions for codes 101, 102 and 200 pass out of this method
                // unchanged.
                throw ex;
            }
        }

        public string RetrieveMerchantStatement(DateTime statementDate)
        {
            try
            {
                using (var api = new NIWS_NIFClient(binding, remoteAddress))
                {
                    // The date is sent as a four-digit year, two-digit month and two-digit day
                    // with no separators.
                    string requestMerchantStatement = api.RequestMerchantStatement(serviceKey, statementDate.ToString("yyyyMMdd"));

                    switch (requestMerchantStatement)
                    {
                        case "100":
                            throw new SagePayStatementException("An error has occurred and no transactions have been fetched. Authentication failure." + Environment.NewLine +
                            "Ensure that the service key in the method call is correct.", true);
                        case "101":
                            throw new Exception("Date format error.");
                        case "102":
                            throw new Exception("Invalid date. Full daily statement not available for the requested date.");
                        case "200":
                            throw new Exception("General code exception. Please contact Netcash Technical Support.");
                    }

                    string retrieveMerchantStatement = api.RetrieveMerchantStatement(serviceKey, requestMerchantStatement);
                    switch (retrieveMerchantStatement)
                    {
                        // A null result tells GetBankStatements to stop its day loop, while an
                        // empty string means the day exists but has nothing new.
                        case "FILE NOT READY":
                            return null;
                        case "NO CHANGE":
                            return "";
                        default:
                            return retrieveMerchantStatement;
                    }
                }
            }
            catch (SagePayStatementException ex)
            {
                throw ex;
            }
            catch (TimeoutException ex)
            {
                throw new Exception("There was no response in the allocated time and not all transactions have been fetched." + Environment.NewLine +
                    "Connection Timed Out. Please try again.", ex);
            }
            catch (EndpointNotFoundException ex)
            {
                throw new Exception("An error has occurred while communicating with Netcash and not all transactions have been fetched." + Environment.NewLine +
                    "Please check your internet connection.", ex);
            }
            catch (Exception ex)
            {
                // Unlike RetrieveTransactionTypes, every other failure is wrapped here, including
                // the code 101, 102 and 200 exceptions raised inside the try.
                // SagePayStatementException is caught first and so passes through unwrapped.
                throw new Exception("An error has occurred and not all transactions have been fetched." + Environment.NewLine +
                    "Please try again.", ex);
            }
        }

        private List<Tuple<string, string, string>> ParseTransactionTypes(string typesStatement)
        {
            return typesStatement.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).ToTransactionTypeTupleList();
        }

        private List<SageBankStatementTransaction> ParseTransactions(string statement)
        {
            // Only CRLF is treated as a line break, and empty lines are dropped before
            // ToBankStatementList converts each line.
            return statement.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).ToBankStatementList();
        }

        public BankStatement GetBankStatements()
        {
            // The statement is returned even when no day yields transactions.
            var bankStatement = new BankStatement { BankName = "Netcash" };

            VistaDBHelper vistaDBHelper = new VistaDBHelper();
            try
            {
                DateTime dateTime;
                DateTime today = DateTime.Now.Date;
                var lastImportDate = vistaDBHelper.GetLastStatementImportDate(serviceKey);
                // Fetching starts the day after the last import. For example, a last import on the
                // 10th with today the 15th fetches the 11th through the 14th, and today is never
                // fetched.
                lastImportDate = lastImportDate.AddDays(1);
                dateTime = lastImportDate.Date;
                TimeSpan dateDifference = today - dateTime;
                if (dateDifference.Days > 90)
                {
                    // Start dates more than 90 days back are clamped. A last import 200 days ago
                    // therefore starts the loop 90 days before today.
                    dateTime = today.AddDays(-90);
                }

                while (dateTime.Date < today.Date)
                {
                    DateTime nextStatementDate = DateTime.Now;
                    string statement = RetrieveMerchantStatement(dateTime);
                    // A day whose file is not ready ends the loop without calling SaveFeed for it,
                    // and later days are not tried.
                    if (statement == null)
                        break;
                    // The day is saved before its content is checked, so a "NO CHANGE" day with an
                    // empty body is still recorded.
                    vistaDBHelper.SaveFeed(serviceKey, dateTime, nextStatementDate);
                    if (statement.Length > 0)
                    {
                        var transactionsToAdd = ParseTransactions(statement);
                        if (transactionsToAdd != null && 
                            transactionsToAdd.Count > 0)
                        { 
                            bankStatement.Transactions.AddRange(transactionsToAdd);
                        }
                    }
                    dateTime = dateTime.AddDays(1);
                }
            }
            catch (Exception ex)
            {
                // Any failure in the loop is rethrown as SagePayStatementException with support
                // text appended and with the partly filled bankStatement attached, so transactions
                // from earlier days stay available to the caller.
                var exMessage = ex.Message + "\r\n\r\nIf these errors persist please contact Netcash Support on:\r\n0861 338 338 or visit www.netcash.co.za.";
                // The exact-type comparison keeps IsServiceDefinedError only for a
                // SagePayStatementException itself; subclasses and all other exceptions get false.
                if (ex.GetType() == typeof(SagePayStatementException))
                {
                    var sageEx = ex as SagePayStatementException;
                    throw new SagePayStatementException(exMessage, ex, bankStatement,
                        sageEx.IsServiceDefinedError);
                }
                else
                {
                    throw new SagePayStatementException(exMessage, ex, bankStatement,
                        false);
                }
            }

            // When StatementData.sdf is in the working directory, the statement is returned
            // without any transaction-type sync.
            if (File.Exists(Directory.GetCurrentDirectory() + @"\StatementData.sdf"))
            {
                return bankStatement;
            }

            if (vistaDBHelper.GetDBVersion() > 18)
            {
                // These are distinct pairs of transaction type and ledger account, taken from
                // transactions whose type is non-empty.
                var transactionTypesFromStatement = bankStatement.Transactions.Where(x => !string.IsNullOrEmpty(x.TransactionType)).Select(x => new Tuple<string, string>(x.TransactionType, x.SagePayLedgerAccount)).Distinct().ToList();

                var dbSagePayTypes = vistaDBHelper.GetSagePayTransactionTypes();
                // An empty local type table is seeded with the full list from the service and then
                // read back, so the comparison below sees the seeded entries.
                if (dbSagePayTypes.Count == 0)
                {
                    var transactionTypes = RetrieveTransactionTypes();
                    var newTypesList = ParseTransactionTypes(transactionTypes);
                    vistaDBHelper.UpdateSagePayTransactionTypes(newTypesList);
                    dbSagePayTypes = vistaDBHelper.GetSagePayTransactionTypes();
                }

                Func<String, Boolean> DbContainsType = i => dbSagePayTypes.Select(x => x.Item1).ToList().Contains(i);
                // A type counts as new when the store lacks its code; OBL and CBL are always
                // excluded.
                var newTypes = transactionTypesFromStatement.Where(x => !DbContainsType(x.Item1) && x.Item1 != "OBL" && x.Item1 != "CBL").ToList();
                Func<String, Boolean> NewTypesContainsType = i => newTypes.Select(x => x.Item1).ToList().Contains(i);
                if (newTypes.Count() > 0)
                {
                    try
                    {
                        // The full list is fetched again, and only entries whose code is among the
                        // new types are written. A failure here is thrown as a plain Exception
                        // outside the loop's catch, so it carries no partial statement.
                        var transactionTypes = RetrieveTransactionTypes();
                        var newStatementTypes = ParseTransactionTypes(transactionTypes);
                        var newNewTypesList = newStatementTypes.Where(x => NewTypesContainsType(x.Item1)).ToList();
                        vistaDBHelper.UpdateSagePayTransactionTypes(newNewTypesList);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Error updating Netcash types", ex);
                    }
                }
            }
            return bankStatement;
        }
    }
}
