using UnityEngine;

public class TerrainNeighbor : MonoBehaviour {
	// this script eleminate the flicking txture at the edge of the terrains
	// more description at http://unity3d.com/support/documentation/Manual/Terrain%20Engine.html

	private Terrain thisTerrain;
	public Terrain terrainLeft;
	public Terrain terrainTop;
	public Terrain terrainRight;
	public Terrain terrainBottom;

	//search for thisterrain and accordingly put connects top, right etc.
	void Start () {
		thisTerrain = GetComponent<Terrain>();
		// Unassigned sides are passed as null, leaving that edge without a neighbour.
		thisTerrain.SetNeighbors (terrainLeft, terrainTop, terrainRight, terrainBottom);	
	}
	
	void Update () {
	
	}
}
