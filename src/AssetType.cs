/*
 * XML-mapped record of one asset bundle: download link, version number, change notes and label.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("AssetItem")]
public class AssetType{

	[XmlElement("Link")] public string link;
	[XmlElement("Version")] public int version;
	[XmlElement("ChangeLog")] public string changes;
	[XmlElement("Label")] public string label;
}
