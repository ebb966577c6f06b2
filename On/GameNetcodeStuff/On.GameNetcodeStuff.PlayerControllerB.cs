#pragma warning disable CS0626 // Method, operator, or accessor is marked external and has no attributes on it
namespace On.GameNetcodeStuff {
    public static partial class PlayerControllerB {
        /// <summary>
        /// The RPC handler delegates differ only by the number in their names. Their signatures are
        /// identical, but C# treats each as a distinct type, so a value of one cannot be assigned
        /// to another without wrapping it in a new delegate. The target is typed as
        /// NetworkBehaviour, not PlayerControllerB, so code that needs player members must cast it
        /// first.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void orig___rpc_handler_412259855(global::Unity.Netcode.NetworkBehaviour target, global::Unity.Netcode.FastBufferReader reader, global::Unity.Netcode.__RpcParams rpcParams);
        /// <summary>
        /// EditorBrowsable Never only hides the type from editor completion lists; any code
        /// referencing this assembly can still name and use it.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute( global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void orig___rpc_handler_4195705835( global::Unity.Netcode.NetworkBehaviour target , global::Unity.Netcode.FastBufferReader reader , global::Unity.Netcode.__RpcParams rpcParams );
        [global::System.ComponentModel.EditorBrowsableAttribute( global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void orig___rpc_handler_420292904( global::Unity.Netcode.NetworkBehaviour target , global::Unity.Netcode.FastBufferReader reader , global::Unity.Netcode.__RpcParams rpcParams );
        [global::System.ComponentModel.EditorBrowsableAttribute( global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void orig___rpc_handler_588787670( global::Unity.Netcode.NetworkBehaviour target , global::Unity.Netcode.FastBufferReader reader , global::Unity.Netcode.__RpcParams rpcParams );
        [global::System.ComponentModel.EditorBrowsableAttribute( global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void orig___rpc_handler_638895557( global::Unity.Netcode.NetworkBehaviour target , global::Unity.Netcode.FastBufferReader reader , global::Unity.Netcode.__RpcParams rpcParams );
        [global::System.ComponentModel.EditorBrowsableAttribute( global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void orig___rpc_handler_655708081( global::Unity.Netcode.NetworkBehaviour target , global::Unity.Netcode.FastBufferReader reader , global::Unity.Netcode.__RpcParams rpcParams );
        [global::System.ComponentModel.EditorBrowsableAttribute( global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void orig___rpc_handler_760742013( global::Unity.Netcode.NetworkBehaviour target , global::Unity.Netcode.FastBufferReader reader , global::Unity.Netcode.__RpcParams rpcParams );
        [global::System.ComponentModel.EditorBrowsableAttribute( global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void orig___rpc_handler_800455552( global::Unity.Netcode.NetworkBehaviour target , global::Unity.Netcode.FastBufferReader reader , global::Unity.Netcode.__RpcParams rpcParams );
        [global::System.ComponentModel.EditorBrowsableAttribute( global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void orig___rpc_handler_878005044( global::Unity.Netcode.NetworkBehaviour target , global::Unity.Netcode.FastBufferReader reader , global::Unity.Netcode.__RpcParams rpcParams );
        [global::System.ComponentModel.EditorBrowsableAttribute( global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void orig___rpc_handler_899109231( global::Unity.Netcode.NetworkBehaviour target , global::Unity.Netcode.FastBufferReader reader , global::Unity.Netcode.__RpcParams rpcParams );
        [global::System.ComponentModel.EditorBrowsableAttribute( global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void orig___rpc_handler_956616685( global::Unity.Netcode.NetworkBehaviour target , global::Unity.Netcode.FastBufferReader reader , global::Unity.Netcode.__RpcParams rpcParams );
        [global::System.ComponentModel.EditorBrowsableAttribute( global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void orig___rpc_handler_983565270( global::Unity.Netcode.NetworkBehaviour target , global::Unity.Netcode.FastBufferReader reader , global::Unity.Netcode.__RpcParams rpcParams );
        /// <summary>
        /// Constructor shape: the instance arrives as self, the same position the other non-RPC
        /// delegates use, so one handler style fits all of them.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute( global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate void orig_ctor(global::GameNetcodeStuff.PlayerControllerB self);
        /// <summary>
        /// animTime passes through as a plain float. Nothing here limits its range, so zero or
        /// negative values reach the method unchanged.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute( global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate global::System.Collections.IEnumerator orig_playQuickSpecialAnimation(global::GameNetcodeStuff.PlayerControllerB self, float animTime    );
        /// <summary>
        /// Returns an IEnumerator rather than a result. If the matching method is an iterator,
        /// calling it only creates the sequence, and its steps run as the enumerator is advanced,
        /// for example by Unity's StartCoroutine.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute( global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate global::System.Collections.IEnumerator orig_spawnPlayerAnimTimer    (global::GameNetcodeStuff.PlayerControllerB self);
        /// <summary>
        /// Same shape as playQuickSpecialAnimation, self plus one float, but a separate type.
        /// Delegates of the two are not interchangeable, even though a single method group could
        /// convert to either.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute( global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate global::System.Collections.IEnumerator orig_timeSpecialAnimation(global::GameNetcodeStuff.PlayerControllerB self, float time        );
        [global::System.ComponentModel.EditorBrowsableAttribute( global::System.ComponentModel.EditorBrowsableState.Never)]
        public delegate global::System.Collections.IEnumerator orig_waitToEndOfFrameToDiscard(global::GameNetcodeStuff.PlayerControllerB self);
    }
}
#pragma warning restore CS0626 // Method, operator, or accessor is marked external and has no attributes on it
