/*
 * Stores and fetches per-module settings as raw byte arrays keyed by a Guid.
 */
using System;
using System.Threading.Tasks;

namespace ObdeVex.Model.Services
{
	public interface IPreferencesService
	{
		Task<byte[]> GetSettings(Guid moduleId);
		Task SaveSettings(Guid moduleId, byte[] data);
	}
}
