namespace Bralera.Common.Services.Abstracts
{
	public interface IRestartApplicationService
	{
		/// <summary>
		/// Ends this program and starts it again.
		/// </summary>
		/// <param name="moduleName">The program's file name.</param>
		/// <param name="location">The full path of the program to start.</param>
		void RestartApplication(string moduleName, string location);
	}
}
