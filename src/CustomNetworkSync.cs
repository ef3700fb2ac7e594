/*
 * Keeps remote copies of a networked object in step with the copy that owns it. On the local
 * player's instance, or on the server for objects flagged as server-owned, Start launches
 * coroutines. Every syncRate seconds they send local position, rotation and Rigidbody velocity,
 * plus the animator's parameter values, to the server as commands. The server re-broadcasts each
 * as an RPC, and every receiver other than the sender applies the values. PauseSync stops the
 * sending for a while without stopping the coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Custom Network Sync, nothin special really
/// Can sync Transform, Rigidbody, Animator
/// The Rigidbody sync is a hack.
/// 
/// Only the local player can broadcast to the server. The server will
/// repeat messages to the clients.
/// </summary>
public class CustomNetworkSync : NetworkBehaviour
{
    /// <summary>
    /// When true, the server's copy sends the state instead of the local player's copy.
    /// </summary>
    [SerializeField] private bool serverObject;
    /// <summary>
    /// Seconds waited between sends, used by both routines.
    /// </summary>
    [SerializeField] private float syncRate;
    [SerializeField] private Animator animator;

    //Rigidbody for velocity syncing
    private Rigidbody rB;
    [SerializeField] private bool syncTransform;
    [SerializeField] private bool syncAnimator;

    private bool paused = false;

    void Start()
    {
        rB = GetComponent<Rigidbody>();

        // Only the owning copy starts the send loops; every other copy only applies what arrives
        // by RPC.
        if (isLocalPlayer || (isServer && serverObject))
        {
            if (syncTransform) StartCoroutine(SyncTransformRoutine());
            if (animator != null && syncAnimator) StartCoroutine(SyncAnimatorRoutine());
        }
    }

    public void PauseSync(float time)
    {
        paused = true;
        // A second call before the timer ends does not extend the pause, because the earlier
        // scheduled UnpauseSync still clears the flag.
        Invoke("UnpauseSync", time);
    }

    void UnpauseSync()
    {
        paused = false;
    }

    private IEnumerator SyncAnimatorRoutine()
    {
        while (true)
        {
            if (!paused)
            {
                AnimatorControllerParameter[] realParams = animator.parameters;
                MyAnimatorParameter[] parameters = new MyAnimatorParameter[realParams.Length];
                for (int i = 0; i < realParams.Length; i++)
                {
                    // The type travels as its enum name, such as Bool, Float, Int or Trigger,
                    // since both the switch below and the receiver compare strings.
                    parameters[i] = new MyAnimatorParameter(realParams[i].name, realParams[i].type.ToString());
                }

                for (int i = 0; i < parameters.Length; i++)
                {
                    // Trigger parameters match no case, so only their name and type are sent and
                    // receivers ignore them.
                    switch (parameters[i].type)
                    {
                        case "Bool":
                            parameters[i]._bool = animator.GetBool(parameters[i].name);
                            break;
                        case "Float":
                            parameters[i]._float = animator.GetFloat(parameters[i].name);
                            break;
                        case "Int":
                            parameters[i]._int = animator.GetInteger(parameters[i].name);
                            break;
                    }
                }

                Cmd_SyncAnimator(parameters);
            }

            //Wordy, but at least is readable
            yield return new WaitForSeconds(syncRate);
        }
    }

    [Command]
    private void Cmd_SyncAnimator(MyAnimatorParameter[] parameters)
    {
        Rpc_SyncAnimator(parameters);
    }

    [ClientRpc]
    private void Rpc_SyncAnimator(MyAnimatorParameter[] parameters)
    {
        // Skips the sender's own copy: for player objects that is the local player's copy, and for
        // server objects it is the server's copy, which includes the host's client.
        if ((!serverObject && !isLocalPlayer) || (serverObject && !isServer))
        {
            foreach (MyAnimatorParameter parameter in parameters)
            {
                switch (parameter.type)
                {
                    case "Bool":
                        animator.SetBool(parameter.name, parameter._bool);
                        break;
                    case "Float":
                        animator.SetFloat(parameter.name, parameter._float);
                        break;
                    case "Int":
                        animator.SetInteger(parameter.name, parameter._int);
                        break;
                }
            }
        }
    }

    //Struct for syncing over network, animator params aren't serialisable
    public struct MyAnimatorParameter
    {
        public string name;
        public string type;
        public bool _bool;
        public float _float;
        public int _int;

        public MyAnimatorParameter(string n, string t)
        {
            name = n;
            type = t;
            // _bool starts true and is only overwritten for Bool parameters, while the other value
            // fields start at zero.
            _bool = true;
            _float = 0f;
            _int = 0;
        }
    }


    private IEnumerator SyncTransformRoutine()
    {
        while (true)
        {
            if (!paused)
            {
                // Local rather than world values are sent and applied, so each end reads them
                // relative to its own parent.
                Cmd_SyncTransform(transform.localPosition, transform.localRotation, rB.velocity);
            }

            //Wordy, but at least is readable
            yield return new WaitForSeconds(syncRate);
        }
    }

    #region Transform

    [Command]
    private void Cmd_SyncTransform(Vector3 position, Quaternion rotation, Vector3 velocity)
    {
        Rpc_SyncTransform(position, rotation, velocity);
    }

    [ClientRpc]
    private void Rpc_SyncTransform(Vector3 position, Quaternion rotation, Vector3 velocity)
    {
        if ((!serverObject && !isLocalPlayer) || (serverObject && !isServer))
        {
            transform.localPosition = position;
            transform.localRotation = rotation;

            // Fetches the Rigidbody here if rB is still unset, for example when an RPC arrives
            // before Start has run on this copy.
            if (rB == null)
            {
                rB = GetComponent<Rigidbody>();
            }

            //Fix for rubber banding
            rB.velocity = velocity;
        }
    }

    #endregion
}
