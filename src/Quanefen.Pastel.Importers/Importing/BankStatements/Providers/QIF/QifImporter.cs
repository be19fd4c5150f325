using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;

using Quanefen.Pastel.Common.Exceptions;
using Quanefen.Pastel.Common.Logging;

namespace Quanefen.Pastel.Common.Importing.BankStatements.Providers.QIF
{
	/// <summary>
	/// Import Bank Statement - QIF Provider 
	/// </summary>
	[Export(typeof(IBankStatementImportProvider))]
	internal sealed class QifImporter : BankStatementImportProviderBase 
	{
		#region 	Provider Definition & Constructor 
		/// <summary>
		/// The file must begin with this header, compared case-insensitively.
		/// </summary>
		private const string QIF_HEADER = "!Type"; 
        private const string title = "QIF (Generic)";
        private const string description = "Bank Statement QIF Importer"; 
        private const string providerId = "BFD59E10-59CB-410D-8EE6-CC00B60AD7FB";
        private const string supportedFileTypes = "QIF"; 
		private Common.Logging.ILogger logger;

		/// <summary>
		/// Title of the PRovider
		/// </summary>
		public override string Title { get { return QifImporter.title; } }

		/// <summary>
		/// Description of the Provider
		/// </summary>
		public override string Description { get { return QifImporter.description; } }

		/// <summary>
		/// Unique Guid of the Provider
		/// </summary>
		public override Guid ProviderId { get { return new Guid(QifImporter.providerId); } }

		/// <summary>
		/// File Types supported by the Provider
		/// </summary>
		public override System.Collections.Generic.List<string> SupportedFileTypeExtensions { get { return QifImporter.supportedFileTypes.Split(',').ToList<string>(); }  }

		public QifImporter()
		{
			logger = Common.Logging.Logger.Create(); 
			// This provider offers only DefaultFormat, and it carries both codes.
			this.DefaultFormat.SupportedCountryCodes.Add("*");
			this.DefaultFormat.SupportedCountryCodes.Add("-ZA");
		}
		#endregion 



		#region Process QIF Statement
		/// <summary>
		/// Load QIF File 
		/// </summary>
		private static BankStatement LoadQifFile(Stream stream)
		{
			// Any failure other than a format error is wrapped as one, so callers handle a single
			// exception type.
			try
			{
				using (StreamReader reader = new StreamReader(stream))
				{
					// Read All .. 
					String fileData = reader.ReadToEnd();
					// The whole file is already in memory, so closing here does not affect
					// parsing.
					reader.Close();
					QifParser parser;
					// Return Parsed Statement Header and transactions
					if (!fileData.ToUpper().StartsWith(QIF_HEADER.ToUpper()))
						throw new InvalidFileFormatImportException("Invalid QIF file format."); 
					parser = new QifParser(); 
					return parser.ParseContent(fileData);
				}
			}
			catch (InvalidFileFormatImportException pex) { throw pex; }
			catch (Exception ex) { throw new InvalidFileFormatImportException("Invalid QIF file format.", ex); }
		}
		#endregion 

		#region Get Bank Statement

		/// <summary>
		/// Process the Files and complete the Bank Statement 
		/// </summary>
		public override BankStatement GetBankStatement(string fullFileName,BankStatementFormat format)
		{
			if (!System.IO.File.Exists(fullFileName))
				throw new FileNotFoundException("File not found.");
			// Closing twice is harmless, because FileStream.Dispose may be called more than once.
			using (System.IO.FileStream fileStream = new System.IO.FileStream(fullFileName,FileMode.Open,FileAccess.Read))
			{
				return LoadQifFile(fileStream); 
			}
		}
		#endregion


	}
}
