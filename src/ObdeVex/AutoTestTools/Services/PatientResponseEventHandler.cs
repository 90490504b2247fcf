/*
 * Declares PatientResponseEventHandler, a class with no members.
 */
namespace ObdeVex.AutoTestTools.Services
{
    public class PatientResponseEventHandler
    {
    }
}
