using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Formation layouts: each line is a list of slot transforms whose local positions are the slots'
/// offsets from the flagship.
/// </summary>
public class ShipLineManager : MonoBehaviour
{
    public static ShipLineManager Instance;

    [SerializeField]
    private List<Transform> lineType01 = new List<Transform>();

    private void Awake()
    {
        Instance = this;
    }

    public List<Transform> GetLineData(ELine line)
    {
        switch (line)
        {
            case ELine.LineType_01:
                return lineType01;
        }
        return null;
    }
}
