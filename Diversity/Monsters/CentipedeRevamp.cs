/*
 * Watches the CentipedeAI on the same object. clinging mirrors whether it holds a player, and once
 * clicks reaches Configuration.clickAmount, the counter resets and the centipede is told to let go
 * through both its server and client RPCs.
 */
using GameNetcodeStuff;
using Unity.Netcode;
using UnityEngine;

namespace Diversity.Monsters
{
    public class CentipedeRevamp : MonoBehaviour
    {
        public bool clinging = false;

        public int clicks = 0;

        private CentipedeAI centipede;
        private void Start()
        {
            centipede = gameObject.GetComponent<CentipedeAI>();
        }

        private void Update()
        {
            if(centipede.clingingToPlayer != null)
            {
                clinging = true;
            }
            else
            {
                clinging = false;
            }
            if(clicks >= Configuration.clickAmount.Value)
            {
                clicks = 0;
                clinging = false;
                centipede.StopClingingServerRpc(false);
                centipede.StopClingingClientRpc(false);
            }
        }
    }
}
