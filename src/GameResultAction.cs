/*
 * Removes its own object two seconds after it appears.
 */
using UnityEngine;

public class GameResultAction : MonoBehaviour
{
   public void Start()
   {
   Destroy(gameObject,2);
   }
}
