using UnityEngine;

namespace BehaviourMachine
{
	//Discover if the property is a MonoBehaviour.
	public class MonoBehaviourAttribute : PropertyAttribute {
		/// <summary>
		/// A marker only. It holds no data, so code reading it can rely on nothing but its
		/// presence.
		/// </summary>
		public MonoBehaviourAttribute() {}
	}
	
	/// <summary>
	/// If this attribute is present the property won't show the script.
	/// </summary>
	public class HideScriptAttribute : PropertyAttribute {
		public HideScriptAttribute() {}
	}	
	
	/// <summary>
	/// If this attribute is present the state property will be drawed using the state's default color.
	/// </summary>
	public class StateColorAttribute : PropertyAttribute {
		public StateColorAttribute() {}
	}
	
	/// <summary>
	/// If this attribute is present the State Property name will be selectable.
	/// </summary>
	public class SelectableLabelAttribute : PropertyAttribute {
		public SelectableLabelAttribute() {}
	}
	
	/// <summary>
	/// TextArea attribute. If it is attached a string variable the Drawers will provide the text area editor.
	/// </summary>
	public class TextAreaAttribute : PropertyAttribute
	{
		/// <summary>
		/// Inside BehaviourMachine, [TextArea] binds to this class before any same-named type
		/// brought in by using UnityEngine.
		/// </summary>
		private string m_Hint;  //!< Text hint
		private int m_Lines;    //!< Number of lines
		
		/// <summary>
		/// Initializes a new instance of the TextArea class.
		/// </summary>
		/// <param name="hint">
		/// Text hint.
		/// </param>
		/// <param name="lines">
		/// Number of lines.
		/// </param>
		public TextAreaAttribute (string hint, int lines)
		{
			m_Hint = hint;
			// Same clamp as NodeTextAreaAttribute: lines 0 or below becomes 1, and positive values
			// are kept.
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
}
