/*
 * Contract that MEF-exported importers meet: identity, the file extensions they read, their
 * formats with a default, and reading a file into a statement using a chosen format.
 */
using System;
using System.Collections.Generic;

namespace Quanefen.Pastel.Common.Importing.BankStatements
{
    public interface IBankStatementImportProvider
    {
        string Title { get; }

        string Description { get; }

        Guid ProviderId { get; }

        List<string> SupportedFileTypeExtensions { get; }

        List<BankStatementFormat> Formats { get; }

        BankStatementFormat DefaultFormat { get; }

        BankStatement GetBankStatement(string fullFileName, BankStatementFormat format);
    }
}
