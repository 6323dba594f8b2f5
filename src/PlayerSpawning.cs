/*
 * If a checkpoint has been stored, the player is moved to the saved spawn position and rotation,
 * and the shape's points are restored. The main camera's x and z are moved there too. One Friendly
 * prefab is then instantiated near the player for each friendly counted when the checkpoint was
 * saved.
 */
using UnityEngine;

public class PlayerSpawning : MonoBehaviour {


	// Use this for initialization
	void Awake () 
    {
        CheckPointSingleton.CheckPointData spawn = CheckPointSingleton.Instance.GetCurrCheckPoint();

        if (spawn != null)
        {
            Vector3 camerapos = spawn.m_vSpawnPosition;
            // Keeps the camera's own height; only x and z follow the spawn.
            camerapos.y = Camera.main.transform.position.y;
            Camera.main.transform.position = camerapos;
            transform.position = spawn.m_vSpawnPosition;
            transform.rotation = spawn.m_qSpawnRotation;
            GetComponent<BreakableShape>().irregularPoints.Clear();
            GetComponent<BreakableShape>().irregularPoints.AddRange(spawn.m_ShapePoints);

            // Re-create friendlies
            for (int i = 0; i < spawn.m_iNumFriendlies; ++i)
            {
                if (PrefabManager.Instance.m_Friendly != null)
                {
                    GameObject spawnedFriendly = (GameObject)Instantiate(PrefabManager.Instance.m_Friendly);
                    spawnedFriendly.name = "SpawnedFriendly";
                    Vector3 vNewSpawn = transform.position;
                    // The x and z offsets come from two separate random draws, each between -1 and
                    // 1.
                    vNewSpawn.x += Random.insideUnitCircle.x;
                    vNewSpawn.z += Random.insideUnitCircle.y;
                    spawnedFriendly.transform.position = vNewSpawn;
                }
            }
        }
	}
}
