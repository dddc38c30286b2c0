/*
 * Component that only holds a serialized prefab reference and defines no behaviour.
 */
using UnityEngine;

public class ReplaceChildrenWithPrefab : MonoBehaviour
{
    [SerializeField] GameObject _prefab;
}
