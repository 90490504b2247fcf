/*
 * Groups the connectors known for one box and chooses which one to use. ConnectionType summarizes
 * the set as text, and BestConnector prefers a local connector over a remote one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BririRio
{
    public class BelveLixReference
    {
        public BelveLixReference(BelveLix box)
        {
            Box = box;
            // A HashSet, so connectors that compare equal by IP or Token are kept once.
            Connectors = new HashSet<BelvelixConnector>(); 
        }

        public BelveLix Box { get; set; }

        public ICollection<BelvelixConnector> Connectors { get; set; }

        public string ConnectionType
        {
            get
            {
                if (Connectors.Count == 0)
                    return "None";
                string s = "";
                foreach(BelvelixConnector c in Connectors)
                {
                    if (c is LocalBelvelixConnector)
                        s += "[Local]";
                    else if (c is RemoteBelvelixConnector)
                        s += "[Remote]";
                }
                // Example: one local and one remote connector give "[[Local][Remote]]", in the
                // order the collection enumerates them.
                return "[" + s.Trim() + "]";
            }
        }

        public BelvelixConnector BestConnector
        {
            get
            {
                foreach (BelvelixConnector c in Connectors)
                {
                    if (c is LocalBelvelixConnector)
                        return c;
                }
                // With no connectors, First throws InvalidOperationException; ConnectionType
                // reports "None" for that case instead.
                return Connectors.First();
            }
        }
    }
}
