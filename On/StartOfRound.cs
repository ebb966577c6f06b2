/*
 * Declares delegate types, nested in a static class named after the game's StartOfRound type. Each
 * describes a callable by its exact parameters and return type, and most take a
 * global::StartOfRound instance explicitly as their first parameter. The types hold no state and
 * need no particular order of calls. Every one is marked EditorBrowsable Never, which hides it
 * from editor completion lists without changing compilation or runtime behaviour.
 */
namespace On {
    public static partial class StartOfRound {
        /// <summary>
        /// The six rpc handler delegates share one signature: the NetworkBehaviour targeted, a
        /// FastBufferReader to read the call's data from, and the Unity Netcode RPC parameters.
        /// Only their numeric suffixes tell them apart. C# delegate types are not
        /// assignment-compatible even when their signatures match, so an instance of one cannot be
        /// stored in a variable of another.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void orig___rpc_handler_475465488(global::Unity.Netcode.NetworkBehaviour target, global::Unity.Netcode.FastBufferReader reader, global::Unity.Netcode.__RpcParams rpcParams);

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void orig___rpc_handler_682230258(global::Unity.Netcode.NetworkBehaviour target, global::Unity.Netcode.FastBufferReader reader, global::Unity.Netcode.__RpcParams rpcParams);

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void orig___rpc_handler_744998938(global::Unity.Netcode.NetworkBehaviour target, global::Unity.Netcode.FastBufferReader reader, global::Unity.Netcode.__RpcParams rpcParams);

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void orig___rpc_handler_794862467(global::Unity.Netcode.NetworkBehaviour target, global::Unity.Netcode.FastBufferReader reader, global::Unity.Netcode.__RpcParams rpcParams);

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void orig___rpc_handler_886676601(global::Unity.Netcode.NetworkBehaviour target, global::Unity.Netcode.FastBufferReader reader, global::Unity.Netcode.__RpcParams rpcParams);

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void orig___rpc_handler_907290724(global::Unity.Netcode.NetworkBehaviour target, global::Unity.Netcode.FastBufferReader reader, global::Unity.Netcode.__RpcParams rpcParams);

        /// <summary>
        /// Takes only the instance to act on and returns nothing. It is the sole delegate here with
        /// neither extra arguments nor a result.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void orig_ctor(global::StartOfRound self);

        /// <summary>
        /// From here on each delegate returns an IEnumerator, so invoking one hands back an
        /// enumerator for the caller to advance, for example through Unity's StartCoroutine. The
        /// float is passed through as the requested final volume.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate global::System.Collections.IEnumerator orig_fadeVolume(global::StartOfRound self, float finalVolume);

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate global::System.Collections.IEnumerator orig_firstDayAnimation(global::StartOfRound self, bool waitForMenuToClose);

        /// <summary>
        /// The bool is passed straight through to whatever the delegate targets. The same holds for
        /// the bool parameters of the first-day and players-fired delegates.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate global::System.Collections.IEnumerator orig_gameOverAnimation(global::StartOfRound self, bool leavingOnMidnight);

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate global::System.Collections.IEnumerator orig_openingDoorsSequence(global::StartOfRound self);

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate global::System.Collections.IEnumerator orig_playDaysLeftAlertSFXDelayed(global::StartOfRound self);

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate global::System.Collections.IEnumerator orig_playRandomShipAudio(global::StartOfRound self);

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate global::System.Collections.IEnumerator orig_playersFiredGameOver(global::StartOfRound self, bool abridgedVersion);

        /// <summary>
        /// Besides the instance, it carries the Transform to act on and the Vector3 target
        /// position.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate global::System.Collections.IEnumerator orig_setPlayerToSpawnPosition(global::StartOfRound self, global::UnityEngine.Transform playerBody, global::UnityEngine.Vector3 spawnPos);

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate global::System.Collections.IEnumerator orig_unloadSceneForAllPlayers(global::StartOfRound self);

        /// <summary>
        /// Like the other enumerator-returning delegates, it takes only the instance.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate global::System.Collections.IEnumerator orig_waitingForOtherPlayersToRevive(global::StartOfRound self);
    }
}
