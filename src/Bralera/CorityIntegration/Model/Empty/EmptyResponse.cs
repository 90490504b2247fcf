/*
 * Declares no members, so reading a body into it keeps none of its fields.
 */
namespace Bralera.CorityIntegration.Model.Empty
{
    public class EmptyResponse
    {
    }
}
