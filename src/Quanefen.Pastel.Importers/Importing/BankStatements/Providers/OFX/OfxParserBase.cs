/*
 * Holds the OFX tag names that every parser here reads as public instance fields, so a subclass
 * can rename a tag in its constructor, as OfcParser does, without changing any parse logic.
 */
using Quanefen.Pastel.Common.Importing;
using Quanefen.Pastel.Common.Importing.BankStatements;
using Quanefen.Pastel.Common.Importing.BankStatements.Enum;
using System;

namespace Quanefen.Pastel.Common.Importing.BankStatements.Providers.OFX
{
    internal abstract class OfxParserBase : ParserBase
    {
        #region Base tags

        public String FROM_BANK_ACCOUNT = "BANKACCTFROM";

        public String BANK_NAME = "BANKID";

        public String ACCOUNT_NUMBER = "ACCTID";

        public String ACCOUNT_TYPE = "ACCTTYPE";

        public String BANK_TRANSACTION_LIST = "BANKTRANLIST";

        public String STATEMENT_TRANSACTION = "STMTTRN";

        public String TRANSACTION_TYPE = "TRNTYPE";

        public String TRANSACTION_DATE = "DTPOSTED";

        public String TRANSACTION_AMOUNT = "TRNAMT";

        public String TRANSACTION_ID = "FITID";

        public String TRANSACTION_MEMO = "MEMO";

        public String TRANSACTION_NAME = "NAME";

        public String TRANSACTION_REFERENCE = "CHECKSUM";

        #endregion Base tags

        /// <summary>
        /// Date text the SGML parsers use when DTPOSTED is missing or empty; it fits their yyyyMMdd
        /// format.
        /// </summary>
        protected const string NULL_DATE_VAL = "19000101";
    }
}
