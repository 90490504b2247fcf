/*
 * Parses one tympanometry record from a DataReader, filling the base TympTest fields in the exact
 * order the record lays them out. It reads a header of 16-bit words, then two 100-entry short
 * arrays for compliance and pressure, then two probe-specific reflex blocks. The curve and the
 * reflexes are kept only when peakPtr is non-zero. In that case the stored pressure array is
 * overwritten by a ramp from bc toward ec.
 */
using System;
using System.Runtime.Serialization;

using ObdeVex.Model;

namespace ObdeVex.Modules.Tympanometer.Model
{
    [DataContract( Name = "TympTest8", Namespace = "https://www.bralera.com/" )]
    public class TympTest8 : TympTest
    {
        internal override void Load( DataFormatVersionInfo dataFormatVersionInfo, DataReader reader )
        {
            var m = new TyMeasCond();
            measCond = m;
            // Record mode is fixed at 1 for this format rather than read from the data.
            m.recordMode = 1;

            // Each discarded ReadUInt16 still advances the reader, so removing one would shift
            // every later field.
            reader.ReadUInt16();
            reader.ReadUInt16();
            reader.ReadUInt16();
            reader.ReadUInt16();
            var peakPtr = reader.ReadUInt16();
            var reflexFlags = reader.ReadUInt16Array( 2 );
            reader.ReadUInt16();
            var bp = reader.NextInt16();
            pressure = bp;
            reader.NextInt16();
            var gradient = reader.ReadUInt16();
            base.gradient = new Gradient( (short)gradient );
            var canalVol = reader.ReadUInt16();
            canalVolume = new Compliance( (short)canalVol );
            var maxComp = reader.NextInt16();
            this.maxCompl = new Compliance( maxComp );
            reader.ReadUInt16();
            var probeFreq = reader.ReadUInt16();
            m.probeFreq = (short)probeFreq;
            reader.ReadUInt16();
            var sweepSpeed = reader.ReadUInt16();
            m.sweepSpeed = (short)sweepSpeed;
            var tympDataPtr = reader.ReadUInt16();
            var tympDataSize = reader.ReadUInt16();
            var bc = reader.NextInt16();
            var ec = reader.NextInt16();
            var complianceArray = reader.ReadInt16Array( 100 );
            var pressureArray = reader.ReadInt16Array( 100 );
            if( peakPtr != 0 )
            {
                // The cast applies to ec - bc before the float division. For example, with bc =
                // -400 and ec = 200 the increment is 6. The ramp then runs -400, -394, … up to
                // 194, so it never reaches ec itself. Each value is truncated toward zero when
                // cast to short.
                var increment = (short)( ec - bc ) / 100f;
                float counter = bc;
                for( var i = 0; i < 100; i++ )
                {
                    pressureArray[i] = (short)counter;
                    counter += increment;
                }

                // Array.Copy throws if tympDataPtr plus tympDataSize runs past the 100-entry
                // source arrays.
                var tmpCompl = new short[tympDataSize];
                var tmpPress = new short[tympDataSize];
                // With a size of zero, complCrv is left as it was and no curve is built.
                if( tympDataSize > 0 )
                {
                    Array.Copy( complianceArray, tympDataPtr, tmpCompl, 0, tympDataSize );
                    Array.Copy( pressureArray, tympDataPtr, tmpPress, 0, tympDataSize );

                    complCrv = new ComplCrv( tmpCompl, tmpPress, tympDataSize );
                }
            }

            // create some probespecific reflex tests to add to this test
            var reflexObjs = new ProbeSpecificResults[2];
            // Both reflex blocks are read even when peakPtr is zero, so the reader ends past the
            // whole record.
            reflexObjs[0] = ProbeSpecificResults.Read( dataFormatVersionInfo, reader );
            reflexObjs[1] = ProbeSpecificResults.Read( dataFormatVersionInfo, reader );
            // Only the second block is marked Contralateral; the first keeps whatever type Read
            // gave it.
            reflexObjs[1].reflexType = ReflexType.Contralateral;

            if( peakPtr != 0 )
            {
                // all probe-mod specific reflex structs are read, now let's
                // move the pertinent ones into the reflexes
                if( reflexFlags[0] == 1 )
                {
                    // A flag of exactly 1 admits a block. The first block's tests are added before
                    // the second's, so reflexes keeps that order.
                    foreach( ReflexTest tmpRef in reflexObjs[0].ReflexTests )
                    {
                        reflexes.Add( tmpRef );
                    }
                }

                if( reflexFlags[1] == 1 )
                {
                    foreach( ReflexTest tmpRef in reflexObjs[1].ReflexTests )
                    {
                        reflexes.Add( tmpRef );
                    }
                }
            }
        }
    }
}
