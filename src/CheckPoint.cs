/*
 * When a Player-tagged collider enters, this stores a respawn snapshot in the shared
 * CheckPointSingleton. The snapshot holds this checkpoint's x and z, the player's own height and
 * rotation, and a copy of the player's BreakableShape points. It also counts how many Friendly
 * objects report following the player, so that many can be recreated on respawn.
 */
using UnityEngine;

public class CheckPoint : MonoBehaviour {
    
    /// <summary>
    /// Set after the first snapshot, so this checkpoint never records again while it exists.
    /// </summary>
    private bool m_bActivated;

    void OnTriggerEnter(Collider a_Other)
    {
        bool bActivate = true;
        if (CheckPointSingleton.Instance.GetCurrCheckPoint() != null)
        {
            // A checkpoint matching the stored spawn on both x and z is treated as the current one
            // and does not take over.
            bActivate = !(CheckPointSingleton.Instance.GetCurrCheckPoint().m_vSpawnPosition.x == transform.position.x && CheckPointSingleton.Instance.GetCurrCheckPoint().m_vSpawnPosition.z == transform.position.z);
        }

        if (!m_bActivated && a_Other.tag == "Player" && bActivate)
        {
            CheckPointSingleton.CheckPointData spawnStorage = new CheckPointSingleton.CheckPointData();
            spawnStorage.m_vSpawnPosition = transform.position;
            spawnStorage.m_vSpawnPosition.y = a_Other.transform.position.y;
            spawnStorage.m_qSpawnRotation = a_Other.transform.rotation;
            // A fresh list, so the saved snapshot does not share the shape's own point list.
            spawnStorage.m_ShapePoints = new System.Collections.Generic.List<Vector2>();
            spawnStorage.m_ShapePoints.AddRange(a_Other.GetComponent<BreakableShape>().m_points);

            // Find num of friendlies following us
            Object[] objects = FindObjectsOfType(typeof(Friendly));
            int iNumFollowing = 0;
            for(int i = 0; i < objects.Length; ++i)
            {
                Friendly f = (Friendly)objects[i];
                if (f != null && f.isFollowingPlayer())
                {
                    ++iNumFollowing;
                }
            }

            spawnStorage.m_iNumFriendlies = iNumFollowing;

            CheckPointSingleton.Instance.SetCurrCheckPoint(spawnStorage);

            m_bActivated = true;
        }
    }
}
