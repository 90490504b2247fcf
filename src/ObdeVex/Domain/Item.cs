/*
 * Base class of the domain items. It assigns a fresh Guid Id and Version -1 on construction,
 * serialises Id, TypeId and Version over AMF3 for subclasses to extend, and defines equality by
 * Id.
 */
using System;
using FluorineFx.AMF3;

namespace ObdeVex.Domain
{
    public class Item : IExternalizable
    {
        public Item()
        {
            Id = Guid.NewGuid();
            Version = -1;
        }

        public virtual Guid Id { get; set; }
        public virtual Guid TypeId { get; set; }
        public virtual Guid AuditId { get; set; }
        public virtual int Version { get; set; }

        #region IExternalizable Members

        public virtual void ReadExternal(FluorineFx.AMF3.IDataInput input)
        {
            // Id arrives as a UTF string, and a malformed one makes Guid.Parse throw. A null
            // TypeId object leaves TypeId unchanged.
            Id = Guid.Parse(input.ReadUTF());
            object o = input.ReadObject();
            if (o != null)
            {
                TypeId = Guid.Parse((string)o);
            }
            Version = input.ReadInt();
        }

        public virtual void WriteExternal(FluorineFx.AMF3.IDataOutput output)
        {
            output.WriteUTF(Id.ToString());
            output.WriteObject(TypeId.ToString());
            output.WriteInt(Version);
        }
        
        #endregion

        #region Object Overrides

        /// <summary>
        /// Equality uses Id only, so hash sets treat items with the same Id as one item. Changing
        /// Id while an item is in a set makes it unfindable there.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is Item)) return false;
            return this.Id.Equals(((Item)obj).Id);
        }


        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        #endregion
    }
}
