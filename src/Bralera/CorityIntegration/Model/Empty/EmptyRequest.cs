/*
 * Declares no members, so it carries no data and serializes as an empty object.
 */
namespace Bralera.CorityIntegration.Model.Empty
{
    public class EmptyRequest
    {
    }
}
