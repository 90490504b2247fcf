/*
 * Holds two fixed GUID identifiers as static read-only fields, one named for test 270 and one
 * plain.
 */
using System;

namespace ObdeVex.Modules.Audiometer
{
    public static class AudiometerSuiteModule
    {
        public static readonly Guid Test270Id = new Guid("A0ADE3DC-CFEF-4439-BA76-8B6B5F006B3D");
        public static readonly Guid TestId = new Guid("632C184B-6BFC-415B-B1FD-C3EE74AEBC38");
    }
}
