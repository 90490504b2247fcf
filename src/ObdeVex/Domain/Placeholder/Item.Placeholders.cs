using System;
using System.Collections.Generic;
using FluorineFx.AMF3;

namespace ObdeVex.Domain.Placeholder
{
    /// <summary>
    /// Stands for an item by class name and id only. Writes nothing.
    /// </summary>
    public class ItemProxy : IExternalizable
    {
        #region IExternalizable Members
        private string _class;
        private Guid id;

        public void ReadExternal(FluorineFx.AMF3.IDataInput input)
        {            
            _class = input.ReadUTF();
            // Throws if the second string is not a Guid.
            id = Guid.Parse(input.ReadUTF());
        }

        public void WriteExternal(FluorineFx.AMF3.IDataOutput output)
        {
        }
        #endregion
    }

    //AS/LCA method used to destructure lists, so I need a 'blanked' list to attatch to collection objects
    //(This will allow the C# side to set the field without any harm done (I hope)

    public class UnspecifiedList : System.Collections.ArrayList, IExternalizable
    {
        public void ReadExternal(FluorineFx.AMF3.IDataInput input)
        {
            //Nothing, just need to read the object (avoidingg a read exception) and throw it away.
        }

        public void WriteExternal(FluorineFx.AMF3.IDataOutput output)
        {
            
        }

       
    }

    /// <summary>
    /// Typed empty placeholder assigned to collection properties. It writes nothing, so its
    /// elements never reach the wire.
    /// </summary>
    public class UnspecifiedList<T> : List<T>, IExternalizable
    {
        public void ReadExternal(FluorineFx.AMF3.IDataInput input)
        {
            //Nothing, just need to read the object (avoidingg a read exception) and throw it away.
        }

        public void WriteExternal(FluorineFx.AMF3.IDataOutput output)
        {

        }


    }
}
