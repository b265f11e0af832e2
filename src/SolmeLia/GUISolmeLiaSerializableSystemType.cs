using UnityEngine;
using System;
using System.Collections.Generic;

namespace SolmeLia
{
	
	/// <summary>
	/// A class to be able to serialize <see cref="System.Type"/>.
	/// </summary>
	[Serializable]
	public class SerializableSystemType : IComparer<SerializableSystemType>  {
		/// <summary>
		/// Only the three string fields are serialized; the resolved Type is cached in m_SystemType
		/// and rebuilt from the assembly-qualified name on first access after loading.
		/// </summary>
		[SerializeField]
		private string m_Name;
		[SerializeField]
		private string m_AssemblyQualifiedName;
		[SerializeField]
		private string m_AssemblyName;
		
		private Type m_SystemType;
		
		public SerializableSystemType(Type _SystemType) {
			SetSystemType(_SystemType);
		}
		
		public string Name {
			get {
				return m_Name;
			}
		}
		public string AssemblyQualifiedName {
			get {
				return m_AssemblyQualifiedName;
			}
		}
		public string AssemblyName{
			get{
				return m_AssemblyName;
			}
		}

		/// <summary>
		/// Resolves lazily, so a deserialized instance finds its Type only when first read; if the
		/// name no longer resolves this returns null.
		/// </summary>
		public Type SystemType {
			get {
				if (m_SystemType == null)
					GetSystemType();
				return m_SystemType;
			}
			set {
				SetSystemType(value);
			}
		}
		
		private void GetSystemType() {
			m_SystemType = Type.GetType(m_AssemblyQualifiedName);
		}
		
		/// <summary>
		/// All three names are refreshed together so the serialized strings always describe the
		/// cached Type.
		/// </summary>
		private void SetSystemType(Type _SystemType) {
			m_SystemType = _SystemType;
			m_Name = _SystemType.Name;
			m_AssemblyQualifiedName = _SystemType.AssemblyQualifiedName;
            m_AssemblyName = _SystemType.Assembly.FullName;
        }
		
		/// <summary>
		/// A generic Equals implementation
		/// <para></para> Compares other object to this to determine whether this == other
		/// </summary>
		/// <param name="obj">The other object to compare against</param>
		/// <returns>true | false</returns>
		public override bool Equals(object obj)
		{
			SerializableSystemType otherType = obj as SerializableSystemType;
			if (otherType == null)
				return false;
			
			return Equals(otherType);
		}
		
		/// <summary>
		/// Hashes the resolved Type, matching Equals, so two instances holding the same Type land
		/// in the same bucket.
		/// </summary>
		public override int GetHashCode()
		{
			return SystemType.GetHashCode();
		}
		public bool Equals(SerializableSystemType _Object){
			return _Object.SystemType.Equals(SystemType);
		}

		//Operators
		public static bool operator ==(SerializableSystemType a, SerializableSystemType b) 
		{ 
			// If both are null, or both are same instance, return true.
			if (System.Object.ReferenceEquals(a, b)) { 
				return true; 
			} 
			
			// If one is null, but not both, return false.
			if (((object) a == null) || ((object) b == null)) { 
				return false; 
			} 

			return a.Equals(b);
		}
		
		public static bool operator !=(SerializableSystemType a, SerializableSystemType b) {
			return (!(a == b));
		}

		//Casting
		public static implicit operator SerializableSystemType(Type a) {
			return new SerializableSystemType(a);
		}

		public static implicit operator Type(SerializableSystemType type) {
			return type.SystemType;
		}
		
		/// <summary>
		/// Used for sorting Types 
		/// </summary>
		public int Compare(SerializableSystemType a, SerializableSystemType b)
		{
			// Orders by the short type name only, so types sharing a name in different namespaces
			// compare as equal.
			return  a.SystemType.Name.CompareTo(b.SystemType.Name) == 0 ? 0 : a.SystemType.Name.CompareTo( b.SystemType.Name);
		}	
		
	}


    /// <summary>
    /// Same ordering as SerializableSystemType.Compare, usable without an instance to call it on.
    /// </summary>
    public class SerializableSystemTypeComparer : IComparer<SerializableSystemType>
    {
        public int Compare(SerializableSystemType a, SerializableSystemType b)
        {
            return a.SystemType.Name.CompareTo(b.SystemType.Name) == 0 ? 0 : a.SystemType.Name.CompareTo(b.SystemType.Name);
        }
    }

}
