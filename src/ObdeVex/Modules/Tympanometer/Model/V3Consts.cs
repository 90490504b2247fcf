/*
 * Holds a single limit, set to 1 here against 4 in V4Consts.
 */
using System;
using System.Runtime.CompilerServices;

namespace ObdeVex.Modules.Tympanometer.Model
{
	public class V3Consts
	{
		public const Int32 MAX_NO_OF_DIFFERENT_STAP_CONFIGS = 1;
	}
}
