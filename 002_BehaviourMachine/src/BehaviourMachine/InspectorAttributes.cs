using UnityEngine;
using System;

namespace BehaviourMachine
{
	/// <summary>
	/// Attribute used to specify a sibling Unity Object property to be used as the object 
	/// type reference. 
	/// This is used by the ObjectValueDrawer to display the drop-down button with the 
	/// correct type.
	/// </summary>
	public class ObjectValueAttribute : PropertyAttribute
	{
		/// <summary>
		/// Names a sibling property. It is kept as given, and an empty or wrong path is not
		/// detected here.
		/// </summary>
		private string m_TypePropertyPath;  //!< Type property path

		/// <summary>
		/// Initializes a new instance of the ObjectValue class.
		/// </summary>
		/// <param name="typePropertyPath">
		/// Type property path.
		/// </param>
		public ObjectValueAttribute (string typePropertyPath)
		{
			m_TypePropertyPath = typePropertyPath;
		}
		
		/// <summary>
		/// Gets the type property path.
		/// </summary>
		/// <value>
		/// The type property path.
		/// </value>
		public string typePropertyPath {
			get {
				return m_TypePropertyPath;
			}
		}
	}
	
	
	/// <summary>
	/// Attribute used to flag a Unity Object with its type (optional). 
	/// A Unity Object attribute is used to show/hide properties through
	/// the isPropertyHidden callback.
	/// </summary>
	public class UnityObjectTypeAttribute : PropertyAttribute
	{
				
		/// <summary>
		/// Initializes a new instance of the UnityObjectType class.
		/// </summary>
		public UnityObjectTypeAttribute ()
		{
		}
		
		/// <summary>
		/// Gets the type of an object.
		/// </summary>
		/// <returns>
		/// The object type.
		/// </returns>
		/// <param name="objectType">
		/// Object type name.
		/// </param>
		public static Type GetObjectType (string objectType)
		{
			// Never returns null. GetObjectType(null) and GetObjectType("") give
			// typeof(UnityEngine.Object). A name for which TypeUtility.GetType returns null falls
			// back to the same type.
			return string.IsNullOrEmpty (objectType) ? typeof (UnityEngine.Object) : TypeUtility.GetType (objectType) ?? typeof (UnityEngine.Object);
		}
	}
		
	/// <summary>
	/// NodeTextArea attribute. It is handled only by the NodesEditor.
	/// </summary>
	public class NodeTextAreaAttribute : PropertyAttribute
	{
		private string m_Hint;  //!< Text hint
		private int m_Lines;    //!< Number of lines
		
		/// <summary>
		/// Initializes a new instance of the NodeTextArea class.
		/// </summary>
		/// <param name="hint">
		/// Text hint.
		/// </param>
		/// <param name="lines">
		/// Number of lines.
		/// </param>
		public NodeTextAreaAttribute (string hint, int lines)
		{
			m_Hint = hint;
			// Clamped so at least one line is shown. For example, lines 4 stays 4, while 0 or -3
			// becomes 1. The hint is stored unchanged, and null is allowed.
			m_Lines = lines > 0 ? lines : 1;
		}
		
		/// <summary>
		/// Gets the hint.
		/// </summary>
		/// <value>
		/// The hint.
		/// </value>
		public string hint {
			get {
				return m_Hint;
			}
		}
		
		/// <summary>
		/// Gets the lines.
		/// </summary>
		/// <value>
		/// The lines.
		/// </value>
		public int lines {
			get {
				return m_Lines;
			}
		}
	}
		
	/// <summary>
	/// If this is attached to a InternalStateBehaviour property, the TreeStateInspector will show it as the state name.
	/// </summary>
	public class TreeStateAttribute : PropertyAttribute
	{
	}

	
	/// <summary>
	/// If this attribute is present the ReflectedProperty reffers to the Unity Object.
	/// The Unity Object property reference should implement the IObjectProvider interface.
	/// </summary>
	public class UnityObjectPropertyAttribute : PropertyAttribute
	{
		/// <summary>
		/// Initializes a new instance of the UnityObjectPropertyAttribute class.
		/// </summary>
		public UnityObjectPropertyAttribute ()
		{
		}
	}

	/// <summary>
	/// Use this attribute for properties in a SharedVariable that should
	/// be reflected by a ReflectedProperty. 
	/// The ReflectedPropertyDrawer will handle the drawing of the popup selector.
	/// 
	/// This attribute is used to indicate the paths to all the required fields 
	/// in a SharedVariable to discover it.
	/// </summary>
	public class ReflectedPropertyAttribute : PropertyAttribute
	{
		/// <summary>
		/// All three paths name fields of the same SharedVariable that the drawer needs in order to
		/// discover the reflected property. None of them is checked here, so an empty or mistyped
		/// path is kept as it is.
		/// </summary>
		private string m_ObjectPropertyPath;             //!< the object (Object) property path
		private string m_ComponentPropertyPath;          //!< the component (MonoBehaviour) property path
		private string m_IsStaticPropertyPath;           //!< the is static (bool) property path
		/// <summary>
		/// Stored as given; null is not replaced by a default type.
		/// </summary>
		private Type m_PropertyType;                     //!< the property type
		
		/// <summary>
		/// Initializes a new instance of the ReflectedPropertyAttribute class.
		/// </summary>
		/// <param name="objectPropertyPath">
		/// Object property path.
		/// </param>
		/// <param name="componentPropertyPath">
		/// Component property path.
		/// </param>
		/// <param name="isStaticPropertyPath">
		/// Is static property path.
		/// </param>
		/// <param name="propertyType">
		/// Property type.
		/// </param>
		public ReflectedPropertyAttribute (string objectPropertyPath, string componentPropertyPath, string isStaticPropertyPath, Type propertyType)
		{
			m_ObjectPropertyPath = objectPropertyPath;
			m_ComponentPropertyPath = componentPropertyPath;
			m_IsStaticPropertyPath = isStaticPropertyPath;
			m_PropertyType = propertyType;
		}
		
		/// <summary>
		/// Gets the object property path.
		/// </summary>
		/// <value>
		/// The object property path.
		/// </value>
		public string objectPropertyPath {
			get {
				return m_ObjectPropertyPath;
			}
		}
		
		/// <summary>
		/// Gets the component property path.
		/// </summary>
		/// <value>
		/// The component property path.
		/// </value>
		public string componentPropertyPath {
			get {
				return m_ComponentPropertyPath;
			}
		}
		
		/// <summary>
		/// Gets the is static property path.
		/// </summary>
		/// <value>
		/// The is static property path.
		/// </value>
		public string isStaticPropertyPath {
			get {
				return m_IsStaticPropertyPath;
			}
		}
		
		/// <summary>
		/// Gets the type of the property.
		/// </summary>
		/// <value>
		/// The type of the property.
		/// </value>
		public Type propertyType {
			get {
				return m_PropertyType;
			}
		}
	}
		
	/// <summary>
	/// It is used to provide node information.
	/// This could be use by third-party in Node Browsers, etc..
	/// </summary>
	[AttributeUsage (AttributeTargets.Class, AllowMultiple=false)]
	public class NodeInfoAttribute : Attribute
	{
		/// <summary>
		/// The public fields are set as named arguments. Any field left out keeps its default, so
		/// [NodeInfo(category = "A")] still has icon "DefaultAsset" and an empty description.
		/// </summary>
		public string category = string.Empty;          //!< category
		public string icon = "DefaultAsset";              //!< icon
		public string url = "http://www.behaviourmachine.com"; //!< url
		public string description = string.Empty;       //!< description
	}
		
	/// <summary>
	/// Attribute used to indicate that the parent owner should be passed to the property.
	/// It is used by the NodeEditor
	/// </summary>
	public class ParentPropertyAttribute : PropertyAttribute
	{
		/// <summary>
		/// Initializes a new instance of the ParentPropertyAttribute class.
		/// </summary>
		public ParentPropertyAttribute ()
		{
		}
	}
}
