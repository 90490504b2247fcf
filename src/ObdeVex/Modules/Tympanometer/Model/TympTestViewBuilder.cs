/*
 * A fluent builder: ForTympTest and WithMode store a test and an option, and Build creates one
 * TympTestView from them. BuildAll tries both scalar modes, then tries the vector and YBG modes
 * only at a 1000 probe frequency. It drops any mode whose view construction throws.
 */
using System;
using System.Collections.Generic;

namespace ObdeVex.Modules.Tympanometer.Model
{
	public class TympTestViewBuilder
	{
		private ITympTest tt;

		private FullBaselineMode mode;

		public TympTestView Build()
		{
			return new TympTestView( tt, mode );
		}

		public List<TympTestView> BuildAll()
		{
			var views = new List<TympTestView>();
			var classicModes = new FullBaselineMode[] { FullBaselineMode.Scalar200, FullBaselineMode.Scalar400 };

			foreach( var mode in classicModes )
			{
				try
				{
					// WithMode overwrites the stored mode, so after BuildAll the builder keeps the
					// last mode it tried.
					views.Add( WithMode( mode ).Build() );
				}
				catch( Exception )
				{
				}
			}

			// tt must be set through ForTympTest beforehand, because it is read here outside any
			// try.
			if( tt.MeasCond.ProbeFreq != 1000 )
			{
				// Nothing to do here because no other baseline modes are available
				// for these probe frequencies
				return views;
			}

			var splBaselineModes = new FullBaselineMode[] { FullBaselineMode.Vector200, FullBaselineMode.Vector400, FullBaselineMode.YBG };

			foreach( var mode in splBaselineModes )
			{
				try
				{
					views.Add( WithMode( mode ).Build() );
				}
				catch( Exception )
				{
				}
			}

			return views;
		}

		public TympTestViewBuilder ForTympTest( ITympTest tt )
		{
			this.tt = tt;
			return this;
		}

		public TympTestViewBuilder WithMode( FullBaselineMode mode )
		{
			this.mode = mode;
			return this;
		}
	}
}
