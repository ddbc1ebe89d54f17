/*
 * Switches a breakable platform between solid (collider on, land child shown, particle child
 * hidden) and broken (collider off, land hidden, particles shown), and keeps that state matched
 * across UNET peers. The isOn sync var is the main path: NetworkisOn runs the OnChange hook on a
 * host, then marks bit 1 dirty so OnSerialize sends it, and clients apply it in OnDeserialize
 * through Switch. CallRpcSwitch is a second path that changes the visuals on clients through
 * RpcSwitch without touching isOn. Awake must cache the collider and children before any of these
 * run.
 */
using UnityEngine;
using UnityEngine.Networking;

public class BreakLand : NetworkBehaviour {
    private BoxCollider2D collider;
    private GameObject land;
    private GameObject particle;
    [SyncVar(hook = "OnChange")] public bool isOn = false;
    // Use this for initialization
    void Awake()
    {
        // If either named child is missing, transform.Find returns null and reading .gameObject
        // throws here.
        collider = GetComponent<BoxCollider2D>();
        land = transform.Find("land_breakable").gameObject;
        particle = transform.Find("Particle_sq").gameObject;
    }
    void Start ()
    {
        particle.gameObject.SetActive(false);
        // Set through the property rather than the field, so the hook and dirty bit both apply.
        NetworkisOn = true;
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public bool NetworkisOn
    {
        get { return this.isOn; }
        set
        {
            // On a host, the hook runs locally here. The guard stops it running again if OnChange
            // ends up setting this property.
            if (NetworkServer.localClientActive && !syncVarHookGuard)
            {
                syncVarHookGuard = true;
                OnChange(value);
                syncVarHookGuard = false;
            }
            // Dirty bit 1 is the same mask that OnSerialize and OnDeserialize test.
            SetSyncVar<bool>(value, ref this.isOn, 1);
        }
    }

    /// <summary>
    /// Same effect as Switch(false).
    /// </summary>
    private void DisableImmediate()
    {
        collider.enabled = false;
        land.gameObject.SetActive(false);
        particle.gameObject.SetActive(true);
    }
    //hook
    void OnChange(bool on)
    {
        Switch(on);
    }
    //remote process
	[ClientRpc]
	void RpcSwitch(bool on)
    {
        Switch(on);
    }
    void Switch(bool on)
    {
		if(on){
			collider.enabled = true;
			land.gameObject.SetActive(true);
			particle.gameObject.SetActive(false);	
		}
		else{
			collider.enabled = false;
			land.gameObject.SetActive(false);
			particle.gameObject.SetActive(true);	
		}
    }

    public void CallRpcSwitch(bool on)
    {
        // Sending is only done from an active server.
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcSwitch called on client.");
            return;
        }
        // The message holds two shorts, the packed RPC hash registered in the static constructor,
        // this object's netId, and then the bool that InvokeRpcRpcSwitch reads back.
        var writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write((short)2);
        writer.WritePackedUInt32((uint)kRpcRpcSwitch);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        writer.Write(on);
        SendRPCInternal(writer, 0, "RpcSwitch");      
    }

    protected static void InvokeRpcRpcSwitch(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcSwitch called on server.");
            return;
        }
        ((BreakLand)obj).RpcSwitch(reader.ReadBoolean());
    }


    static int kRpcRpcSwitch = -2077933100;
    static BreakLand()
    {
        // Maps the hash to InvokeRpcRpcSwitch, so incoming messages carrying that hash reach
        // RpcSwitch.
        NetworkBehaviour.RegisterRpcDelegate(typeof(BreakLand), kRpcRpcSwitch, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcSwitch));
        NetworkCRC.RegisterBehaviour("BreakLand", 0);
    }


    /// <summary>
    /// With forceAll, only the bool is written, with no mask, to match OnDeserialize's initialState
    /// branch. Otherwise, dirty bits 1 write 1 then isOn and return true, while dirty bits 0 write
    /// 0 and return false.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        if (forceAll)
        {
            writer.Write(isOn);
            return true;
        }
        bool wroteDirtyBits = false;
        if ((syncVarDirtyBits & 1) != 0)
        {
            if (!wroteDirtyBits)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                wroteDirtyBits = true;
            }
            writer.Write(isOn);
        }
        if (!wroteDirtyBits)
        {
            writer.WritePackedUInt32(syncVarDirtyBits);
        }
        return wroteDirtyBits;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            // A joining client takes the field and shows the land to match it.
            isOn = reader.ReadBoolean();
            Switch(isOn);
            return;
        }
        // The mask comes first, and bit 1 means a bool follows it.
        int dirtyBits = (int)reader.ReadPackedUInt32();
        if ((dirtyBits & 1) != 0)
        {
            isOn = reader.ReadBoolean();
            OnChange(isOn);
        }
    }
}
