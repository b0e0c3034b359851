using UnityEngine;
using System;

namespace BehaviourMachine
{
	/// <summary>
	/// Tooltip attribute.
	/// </summary>
	[AttributeUsage (AttributeTargets.Field, AllowMultiple=false)]
	public class TooltipAttribute : Attribute
	{
		/// <summary>
		/// Inside BehaviourMachine, [Tooltip] binds to this class before any same-named type
		/// brought in by using UnityEngine. The empty default is always overwritten by the
		/// constructor, so passing null leaves a null tooltip.
		/// </summary>
		public readonly string tooltip = string.Empty; //!< tooltip
		
		/// <summary>
		/// Initializes a new instance of the TooltipAttribute class.
		/// </summary>
		/// <param name='tooltip'>
		/// Tooltip.
		/// </param>
		public TooltipAttribute (string tooltip)
		{
			this.tooltip = tooltip;
		}
	}

	/// <summary>
	/// Use this attribute to define specific variable details.
	/// </summary>
	[AttributeUsage (AttributeTargets.Field, AllowMultiple=false)]
	public class VariableInfoAttribute : Attribute
	{
		/// <summary>
		/// Indicates whether this variable can only handle variables of the same type of it.
		/// This will automaticaly discard any variables whose type are not the same.
		/// </summary>
		public bool fixedType = false; 
		/// <summary>
		/// Indicates whether this variable is required (not null).
		/// </summary>
		public bool requiredField = true; 
		/// <summary>
		/// Indicates whether this variable can be changed to constant/reference by the developer.
		/// </summary>
		public bool canBeConstant = true;
		/// <summary>
		/// Label to be displayed instead of 'None' on the left-click popup (VariablePopupButton).
		/// </summary>
		public string nullLabel = "None";
		/// <summary>
		/// Tooltip to be displayed in the node editor (adding to the variable's tooltip, if any).
		/// </summary>
		public string tooltip = string.Empty;
	}
		
	/// <summary>
	/// Attribute used to specify the concrete type of a SharedVariable.
	/// If a shared variable type defines this attribute, the variable GUI 
	/// will be drawed using the property drawer of the provided concrete type (optional).
	/// Also the ReflectedProperty and ReflectedObject will rely on this attribute to discover
	/// the concrete type of the property being reflected (when it is a SharedVariable).
	/// </summary>
	[AttributeUsage (AttributeTargets.Class, Inherited=true, AllowMultiple=false)]
	public class ConcreteClassAttribute : Attribute
	{
		/// <summary>
		/// Stored as given, with no check on what the type derives from. Inherited=true means
		/// subclasses of an annotated SharedVariable report the same concrete type unless they
		/// declare their own.
		/// </summary>
		private Type m_ConcreteType;      //!< concrete type of the SharedVariable
		
		/// <summary>
		/// Initializes a new instance of the ConcreteClassAttribute class.
		/// </summary>
		/// <param name="type">
		/// Type of the concrete class.
		/// </param>
		public ConcreteClassAttribute (Type type)
		{
			m_ConcreteType = type;
		}
		
		/// <summary>
		/// Gets the the concrete type.
		/// </summary>
		/// <value>
		/// The concrete type.
		/// </value>
		public Type concreteType {
			get {
				return m_ConcreteType;
			}
		}
	}
		
	/// <summary>
	/// Attribute used to flag a SharedVariable as a custom variable type (not inherited).
	/// A custom variable type should provide a property drawer and a concrete class.
	/// The GUI will allow the user to define a custom variable using this attribute.
	/// </summary>
	[AttributeUsage (AttributeTargets.Class, Inherited=false, AllowMultiple=false)]
	public class CustomVariableAttribute : Attribute
	{
		/// <summary>
		/// Inherited=false means a subclass of a custom variable type is not flagged as custom and
		/// needs its own attribute.
		/// </summary>
		private string m_Icon;     //!< icon
		
		/// <summary>
		/// Initializes a new instance of the CustomVariableAttribute class.
		/// </summary>
		/// <param name="icon">
		/// Nome of the icon used by the InspectorWindow.
		/// </param>
		public CustomVariableAttribute (string icon)
		{
			// Null or empty names are kept as they are; nothing substitutes a default icon.
			m_Icon = icon;
		}
		
		/// <summary>
		/// Gets the the icon.
		/// </summary>
		/// <value>
		/// The icon.
		/// </value>
		public string icon {
			get {
				return m_Icon;
			}
		}
	}
}
