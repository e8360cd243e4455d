/*
 * Attributes of one target element; when an attribute is absent, its field keeps the default
 * shown, an empty string or -1.
 */
using System;
using System.Xml.Serialization;

namespace com.ixteRio.utils.logging.targets
{
	
	/**
	 * Target configuration bean
	 */
	[XmlType("target")]
	public class TargetInfo
	{
		[XmlAttribute] public string name  = "";
		[XmlAttribute] public string type  = "";
		[XmlAttribute] public string layout  = "";
		[XmlAttribute] public String FileName = "";
		[XmlAttribute] public int ArchiveAboveSize = -1;
	}
}
