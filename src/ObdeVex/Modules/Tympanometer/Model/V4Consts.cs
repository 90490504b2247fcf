/*
 * The same limit as in V3Consts, raised to 4 here.
 */
using System;
using System.Runtime.CompilerServices;

namespace ObdeVex.Modules.Tympanometer.Model
{
	public class V4Consts
	{
		public const Int32 MAX_NO_OF_DIFFERENT_STAP_CONFIGS = 4;
	}
}
