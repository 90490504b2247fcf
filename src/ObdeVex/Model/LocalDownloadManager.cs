/*
 * Asks each loader, in array order, whether it can read the file and returns the first willing
 * loader's download; returns null when none accepts the path.
 */
using System.Collections.Generic;
using ObdeVex.Domain;

namespace ObdeVex.Model {
	public class LocalDownloadManager {
		private readonly IEnumerable<IAmpliFileLoader> ampliFileLoaders;

		public LocalDownloadManager(IAmpliFileLoader[] fileLoaders) {
			this.ampliFileLoaders = fileLoaders;
		}
		public Download Load(string filePath) {
			foreach (IAmpliFileLoader ampliFileLoader in ampliFileLoaders) {
				if(ampliFileLoader.CanLoad(filePath)) {
					return ampliFileLoader.CreateDownload(filePath);
				}
			}
			return null;
		}
	}
}
