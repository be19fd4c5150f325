/*
 * Adds the FEE tag name to the shared OFX tags, for the XML parser that splits fees into separate
 * rows.
 */
using Quanefen.Pastel.Common.Importing;
using Quanefen.Pastel.Common.Importing.BankStatements;
using Quanefen.Pastel.Common.Importing.BankStatements.Enum;

namespace Quanefen.Pastel.Common.Importing.BankStatements.Providers.OFX.CustomParsers.OFX
{
    internal abstract class OfxMercantileParserBase : OfxParserBase
    {
        public string TRANSACTION_FEE = "FEE";
    }
}
