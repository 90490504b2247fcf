/*
 * Declares an asynchronous file import reporting integer progress through Progress<int>.
 */
using System.Threading.Tasks;
using ObdeVex.Domain;

namespace ObdeVex.Model
{
	public interface IDataImporter
	{
		Task ImportFromFile(string fileName, System.Progress<int> progressIndicator);
    }
}
