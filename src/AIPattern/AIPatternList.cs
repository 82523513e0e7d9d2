/*
 * Holds the list of pattern sequences and builds an AI data resource path by prefixing a file
 * name.
 */
namespace AIPattern
{
	using System.Collections.Generic;
	using System.Xml.Serialization;
	using System;

	[Serializable]
	public class AIPatternList
	{
		public List<AIPatternDataList> m_AIPatternList = new List<AIPatternDataList>();

		public static string GetBinName(string fileName)
		{
			return "&AIData/" + fileName;
		}
	}
}
