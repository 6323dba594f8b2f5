/*
 * A single object that keeps the current checkpoint across scene loads. It holds the spawn
 * position and rotation, the shape's outline points and a count of friendlies. Instance creates
 * the object on first use, and Start marks it so it survives scene loads. GetCurrCheckPoint
 * returns null until a checkpoint is set, and again after ResetData.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckPointSingleton : MonoBehaviour {


    #region Singleton set up
    
    
    private static CheckPointSingleton m_Instance = null;
    public static CheckPointSingleton Instance
    {
        //If an object is being requested but none exists, create one and use that
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new GameObject("CheckPointSingleton").AddComponent<CheckPointSingleton>();
            }

            return m_Instance;
        }

    }

    #endregion

    public class CheckPointData
    {
        public Vector3 m_vSpawnPosition;
        public Quaternion m_qSpawnRotation;
        public List<Vector2> m_ShapePoints;
        public int m_iNumFriendlies;
    }

    CheckPointData m_CurrCheckPointData;

	void Start ()
    {
        DontDestroyOnLoad(gameObject);
	}
	

    public CheckPointData GetCurrCheckPoint()
    {
        return m_CurrCheckPointData;
    }


    /// <summary>
    /// Stores the object by reference; the lists inside it are not copied.
    /// </summary>
    public void SetCurrCheckPoint(CheckPointData a_Data)
    {
        m_CurrCheckPointData = a_Data;
    }


    public void ResetData()
    {
        m_CurrCheckPointData = null;
    }
}
