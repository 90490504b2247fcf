/*
 * Holds the argument array given at construction and hands back that same array reference, so
 * changes made by a caller are visible to every other caller.
 */
using System;

namespace Bralera.Common.Services
{
    public interface IApplicationArgumentsService
    {
        String[] Arguments { get; }
    }

    public class ApplicationArgumentsService : IApplicationArgumentsService
    {
        String[] args;

        public ApplicationArgumentsService(String[] args)
        {
            this.args = args;
        }

        public String[] Arguments => args;
    }

}
