/*
 * Three margin sizes, declared in order from smallest to largest.
 */
namespace ObdeVex.Modules.Common.ViewModels;

public enum Margin
{
    Small,
    Medium,
    Large
}
