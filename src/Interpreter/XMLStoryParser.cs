using System.Xml;
using LongStory.Utils;
using UnityEngine;

namespace LongStory.Interpreter {
	/// <summary>
	/// Translates an XML episode script into traversible structures.  The XML document element for
	/// a "typical" story episode is structured like this:
	/// <code>
	/// &lt;scriptNode id="#"&gt; - Represents one "view," which is mapped to frame "#" in a Flash episode script
	/// 		&lt;backdrop&gt;smith-pattys</backdrop> - OPTIONAL text element with a "backdrop name" for the node
	/// 		&lt;backgroundchars>billy,tommy,rory*</backgroundchars> - OPTIONAL text element with a comma-delimited list of
	///                                                          character images to show in the background (`*` denotes "sad" mood)
	/// 		&lt;speakingchar>tony*</speakingchar> - OPTIONAL text element representing the speaking character (`*` denotes "sad" mood)
	/// 		&lt;message>Hey guys... Sorry I'm late.</message> - OPTIONAL text element containing the "spoken" text
	/// 		&lt;choice nextnode="#"> - element that denotes one possible player choice, with OPTIONAL "nextnode" attribute representing which node
	///                               to jump to when the player clicks on this option; note that multiple choices can exist in a node
	///         	&lt;menutext>Some Choice Text</menutext> - OPTIONAL text element representing the text the player sees onscreen, if different from the "spoken" text
	/// 		&lt;/choice>
	/// 		&lt;function requireflag="speedrunmode"> - element to trigger an in-game function of some kind, with specific instructions
	///                                               coded using attributes
	/// 			&lt;branch truenode="100" falsenode="101"/> - Jumps to node 100, if flag "speedrunmode" is TRUE or else jumps to node 101
	/// 		&lt;/function>
	/// 		&lt;callback classname="LongStory.ALongStory" methodname="SetBestTimeFlag" argvalue="best_time_achieved"/> - Fires a method in an arbitrary class
	/// 	&lt;/scriptNode>
	/// </code>
	/// </summary>
	public class XMLStoryParser : MonoBehaviour {
		/// <summary>
		/// The story script node currently being processed.  Set at runtime.
		/// </summary>
		[Header("State")]
		[Tooltip("The story script node currently being processed.  Set at runtime.")]
		public XmlElement currentNode;
		
		/// <summary>
		/// The index of the current node's child under consideration.  Set at runtime.
		/// </summary>
		[Tooltip("The index of the current node's child under consideration.  Set at runtime.")]
		public int currentChildNodeIndex;
		
		/// <summary>
		/// Null until LoadFile runs, so GoToNode, IsNode and GetNodeByID must not be called before
		/// it.
		/// </summary>
		private XmlDocument _xml;

		/// <summary>
		/// Loads the specified XML episode script into memory so individual nodes can be traversed.
		/// </summary>
		/// <param name="in_url">Resource URL to load.</param>
		/// <returns>False when the script is missing or is not XML; the loaded script then stays.</returns>
		public bool LoadFile(string in_url) {
			Debug.Log("[XMLStoryParser] Loading xml file: " + in_url);
			
			TextAsset file = Resources.Load<TextAsset>(in_url);
			if (null == file) {
				Debug.LogWarning("[XMLStoryParser] No story script at " + in_url);
				return false;
			}
			
			Debug.Log("[XMLStoryParser] Loading xml text: " + file.text);
			XmlDocument xml = new XmlDocument();
			try {
				xml.LoadXml(file.text);
			} catch {
				SharedUI.DisplayError("Could not interpret the script " + in_url + " as XML.");
				return false;
			}
			_xml = xml;
			return true;
		}

		// PUBLIC METHODS ////////////////////////////////////////////////////
		/// <summary>
		/// Jumps to the XML element under the root "STORY" tag representing content at the specified node ID.
		/// Sets "currentNode" and "currentChildNodeIndex" to the appropriate values upon successful parse.
		/// </summary>
		/// <param name="in_id">The ID of the requested node.</param>
		public void GoToNode(string in_id) {
			// Cleared first so a failed lookup leaves currentNode null rather than pointing at the
			// previous node.
			currentNode = null;	//	initialize, since we'll set this value
			currentChildNodeIndex = 0;

			XmlElement root = _xml.DocumentElement;
			
			//	iterate through all "children" of the root (should all have a "node" tag)
			foreach(XmlElement scriptNode in root.SelectNodes("*")) {
				// Every element under the root must carry an "id" attribute; one without it makes
				// GetNamedItem return null and this line throw.
				string nodeId = scriptNode.Attributes.GetNamedItem("id").Value;	//	get the value of the "id" attribute
				
				// IDs are compared as exact, case-sensitive strings, and the first match wins.
				if (in_id == nodeId) {	//	we found the element with a matching value
					currentNode = scriptNode;	//	note this puts us in the correct place to start processing
					return;
				}
			}
		}

		/// <summary>
		/// Checks whether a script node with the provided ID exists under the root tag.
		/// </summary>
		/// <param name="in_id">The ID of the requested node.</param>
		/// <returns>True if a script node with the provided ID exists.</returns>
		public bool IsNode(string in_id) {
			XmlElement root = _xml.DocumentElement;
			
			//	iterate through all "children" of the root (should all have a "node" tag)
			foreach(XmlElement scriptNode in root.SelectNodes("*")) {
				if (in_id == scriptNode.Attributes.GetNamedItem("id").Value) {	//	we found the element with a matching value
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Examines the child tags of the current script node to retrieve the next script segment (always a new node for sequential traversal).
		/// </summary>
		/// <returns>A child node from the currently active script node.</returns>
		public XmlNode GetNextTag() {
			XmlNode retVal = null;
			// Returns null once every child has been handed out, which callers can treat as the
			// end of the node; currentNode must be set or this throws.
			if (currentChildNodeIndex < currentNode.ChildNodes.Count) {
				// ChildNodes includes comments and whitespace nodes as well as elements, so
				// callers may get non-element nodes.
				retVal = currentNode.ChildNodes[currentChildNodeIndex];	//	this is literally a child node of the active node (e.g., a <message>)
				currentChildNodeIndex++;	//	we'll need to look at the next child node the next time through
			}

			return retVal;
		}

		/// <summary>
		/// Returns the XML element under the root "STORY" tag representing the story node with the provided ID (a.k.a., a "script node").
		/// </summary>
		/// <param name="in_id">The ID of the requested node.</param>
		/// <returns>The requested story script node element.</returns>
		public XmlNode GetNodeByID(string in_id) {
			XmlNode retVal = null;	//	initialize, since we'll set this value

			XmlElement root = _xml.DocumentElement;
			
			//	iterate through all "children" of the root (should all have a "node" tag)
			foreach(XmlElement scriptNode in root.SelectNodes("*")) {
				if (in_id == scriptNode.Attributes.GetNamedItem("id").Value) {	//	we found the element with a matching value
					retVal = scriptNode;	//	return the actual XML node for further processing
				}
			}
			return retVal;
		}		
	}
}
