/*
 * Callback signature that receives a reflex test and a short result code.
 */
using System;

namespace ObdeVex.Modules.Tympanometer.Model
{
    public delegate void ReflexResultChangedDelegate( ReflexTest rt, Int16 result );
}
