/*
 * An empty attribute that works only as a marker; it carries no data.
 */
using System;

namespace ObdeVex.Common.Tools.Attributes
{
     public class PropertyNotUsedInDatabase : Attribute
     {
     }
}
