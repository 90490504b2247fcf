/*
 * A single-method contract; implementations define what Release frees.
 */
namespace ObdeVex.Common.Tools
{
     public interface ILockReleaser
     {
          void Release();
     }
}
