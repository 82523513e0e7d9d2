// Stand-in for the engine-type support of the LitJson build that shipped inside the game: the NuGet LitJson writes a
// struct by its readable properties as well and so recurses without end on Vector2.normalized. The battle's saved
// milestone (BattleMilestone: positions on the map) holds Vector2 values; they are written as their two fields, which
// LitJson reads back as it reads any class.
using LitJson;
using UnityEngine;

public static class EngineJson
{
	public static void Register()
	{
		JsonMapper.RegisterExporter<Vector2>((v, writer) =>
		{
			writer.WriteObjectStart();
			writer.WritePropertyName("x");
			writer.Write(v.x);
			writer.WritePropertyName("y");
			writer.Write(v.y);
			writer.WriteObjectEnd();
		});
	}
}
