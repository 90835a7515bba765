/*
 * An empty MonoBehaviour with no fields or methods, so attaching it adds no behaviour.
 */
using Ellavex;
using UnityEngine;

public class CheckContext : MonoBehaviour {

}
