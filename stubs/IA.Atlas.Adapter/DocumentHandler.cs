// Stand-in for the Atlas adapter library (IA in-house, not served here), written from its caller:
// part 009's AudiometryTestSaver stores a printout with the session as the string it gets here.

using System;
using System.IO;
using System.IO.Packaging;
using System.Windows.Documents;
using System.Windows.Xps.Packaging;

namespace IA.Atlas.Adapter
{
	public static class DocumentHandler
	{
		/// <summary>
		/// The document as an XPS package, in Base64.
		/// </summary>
		public static string Serialize(FixedDocumentSequence document)
		{
			using (var stream = new MemoryStream())
			{
				var packageUri = new Uri("pack://" + Guid.NewGuid().ToString("N") + ".xps");
				using (var package = Package.Open(stream, FileMode.Create, FileAccess.ReadWrite))
				{
					PackageStore.AddPackage(packageUri, package);
					try
					{
						using (var xps = new XpsDocument(package, CompressionOption.Maximum, packageUri.AbsoluteUri))
						{
							XpsDocument.CreateXpsDocumentWriter(xps).Write(document);
						}
					}
					finally
					{
						PackageStore.RemovePackage(packageUri);
					}
				}

				return Convert.ToBase64String(stream.ToArray());
			}
		}
	}
}
