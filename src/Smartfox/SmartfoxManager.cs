/*
 * Owns the single SmartFox client and relays its events to Inspector-assignable UnityEvents.
 * Connect tears down any earlier client, builds a new one in Init with all listeners attached, and
 * connects using sfsConfig. Update then pumps the client's event queue every frame, so every
 * listener runs on Unity's main thread. All request methods go through the SendRequest coroutine,
 * which waits until the client is connected, and for everything except login also logged in,
 * before sending. The sfs field is null before Connect, after Disconnect and after a lost
 * connection, and requests still waiting then are dropped.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Managers;
using Sfs2X.Entities.Variables;
using Sfs2X.Logging;
using Sfs2X.Requests;
using Sfs2X.Requests.MMO;
using Sfs2X.Util;
using Smartfox;

namespace Smartfox
{
    /// <summary>
    /// Concrete serializable UnityEvent subclasses, so events with these argument types can appear
    /// in the Inspector.
    /// </summary>
    [Serializable]
    public class StringUnityEvent : UnityEvent<string>
    {
    }

    [Serializable]
    public class BaseEventUnityEvent : UnityEvent<BaseEvent>
    {
    }

    [Serializable]
    public class SFSUserEvent : UnityEvent<User>
    {
    }

    [Serializable]
    public class SFSUserListEvent : UnityEvent<List<User>>
    {
    }

    [Serializable]
    public class SFSRoomEvent : UnityEvent<Room>
    {
    }

    [Serializable]
    public class SFSUserRoomEvent : UnityEvent<User, Room>
    {
    }

    [Serializable]
    public class SFSMMOItemEvent : UnityEvent<IMMOItem>
    {
    }

    [Serializable]
    public class SFSMMOItemVarsUpdateEvent : UnityEvent<IMMOItem, List<string>>
    {
    }

    [Serializable]
    public class SFSMMOItemListEvent : UnityEvent<List<IMMOItem>>
    {
    }
}

public class SmartfoxManager : Singleton<SmartfoxManager>
{
    public SFSConfig sfsConfig;

    /// <summary>
    /// Raised once a connection is usable: directly after connecting when initCrypto is false,
    /// otherwise after crypto setup succeeds.
    /// </summary>
    public UnityEvent OnConnectionSuccess;
    public StringUnityEvent OnConnection;
    /// <summary>
    /// Receives a text reason: a fixed maintenance message on any failed connection, or the crypto
    /// error text.
    /// </summary>
    public StringUnityEvent OnConnectionFailure;
    public Smartfox.BaseEventUnityEvent OnConnectionRetry;
    public Smartfox.BaseEventUnityEvent OnConnectionResume;
    public Smartfox.BaseEventUnityEvent OnConnectionLost;

    public Smartfox.BaseEventUnityEvent OnLogin;
    public Smartfox.BaseEventUnityEvent OnLoginError;
    public Smartfox.BaseEventUnityEvent OnLogout;

    public Smartfox.BaseEventUnityEvent OnExtensionResponse;
    /// <summary>
    /// Also wired to EXTENSION_RESPONSE, so it fires for every extension response together with
    /// OnExtensionResponse.
    /// </summary>
    public Smartfox.BaseEventUnityEvent OnExtensionResponseError;

    public Smartfox.BaseEventUnityEvent OnRoomAdded;
    public Smartfox.BaseEventUnityEvent OnRoomCreationError;
    public Smartfox.BaseEventUnityEvent OnRoomJoin;

    public Smartfox.BaseEventUnityEvent OnUserExitRoom;
    public Smartfox.BaseEventUnityEvent OnUserEnterRoom;
    public Smartfox.BaseEventUnityEvent OnRoomJoinError;
    public Smartfox.BaseEventUnityEvent OnUserVarsUpdate;
    public Smartfox.BaseEventUnityEvent OnRoomVarsUpdate;

    public Smartfox.BaseEventUnityEvent OnPingPong;

    public Smartfox.BaseEventUnityEvent OnProximityListUpdate;

    public Smartfox.BaseEventUnityEvent OnMMOItemVariablesUpdate;

    private bool initCrypto = false;
    private SmartFox sfs;

    /// <summary>
    /// These four properties read straight from sfs, so they require Connect to have run and the
    /// connection not to have been lost.
    /// </summary>
    public User Myself
    {
        get { return this.sfs.MySelf; }
    }

    public Room LastJoinedRoom
    {
        get { return this.sfs.LastJoinedRoom; }
    }

    public IUserManager UserManager
    {
        get { return this.sfs.UserManager; }
    }

    public IRoomManager RoomManager
    {
        get { return this.sfs.RoomManager; }
    }

    private void Update()
    {
        if (this.sfs != null)
        {
            this.sfs.ProcessEvents();
        }
    }

    /// <summary>
    /// Closes the client's connection when the application exits.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (this.sfs != null)
        {
            this.sfs.Disconnect();
        }
    }

    /// <summary>
    /// Builds a fresh client: BlueBox lets the connection fall back to HTTP tunnelling, and the lag
    /// monitor produces the PING_PONG events relayed to OnPingPong. CONNECTION, CRYPTO_INIT and
    /// CONNECTION_LOST go through private handlers first; the rest go straight to a UnityEvent's
    /// Invoke.
    /// </summary>
    private void Init()
    {
        this.sfs = new SmartFox();
        this.sfs.UseBlueBox = true;
        this.sfs.EnableLagMonitor(true);

        this.sfs.AddEventListener(SFSEvent.CRYPTO_INIT, this.OnEncryptionInitialized);
        this.sfs.AddEventListener(SFSEvent.CONNECTION, this.OnConnectionInternal);
        // The delegate captures the current UnityEvent instance, so listeners added to it later
        // still run, but assigning a new UnityEvent to the field afterwards would not be seen.
        this.sfs.AddEventListener(SFSEvent.CONNECTION_RETRY, this.OnConnectionRetry.Invoke);
        this.sfs.AddEventListener(SFSEvent.CONNECTION_RESUME, this.OnConnectionResume.Invoke);
        this.sfs.AddEventListener(SFSEvent.CONNECTION_LOST, this.OnConnectionLostInternal);

        this.sfs.AddEventListener(SFSEvent.LOGIN, this.OnLogin.Invoke);
        this.sfs.AddEventListener(SFSEvent.LOGIN_ERROR, this.OnLoginError.Invoke);
        this.sfs.AddEventListener(SFSEvent.LOGOUT, this.OnLogout.Invoke);

        this.sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, this.OnExtensionResponse.Invoke);
        this.sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, this.OnExtensionResponseError.Invoke);

        this.sfs.AddEventListener(SFSEvent.ROOM_ADD, this.OnRoomAdded.Invoke);
        this.sfs.AddEventListener(SFSEvent.ROOM_CREATION_ERROR, this.OnRoomCreationError.Invoke);
        this.sfs.AddEventListener(SFSEvent.ROOM_JOIN, this.OnRoomJoin.Invoke);

        this.sfs.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, this.OnRoomJoinError.Invoke);
        this.sfs.AddEventListener(SFSEvent.USER_ENTER_ROOM, this.OnUserEnterRoom.Invoke);
        this.sfs.AddEventListener(SFSEvent.USER_EXIT_ROOM, this.OnUserExitRoom.Invoke);
        this.sfs.AddEventListener(SFSEvent.USER_VARIABLES_UPDATE, this.OnUserVarsUpdate.Invoke);
        this.sfs.AddEventListener(SFSEvent.ROOM_VARIABLES_UPDATE, this.OnRoomVarsUpdate.Invoke);

        this.sfs.AddEventListener(SFSEvent.PING_PONG, this.OnPingPong.Invoke);

        this.sfs.AddEventListener(SFSEvent.PROXIMITY_LIST_UPDATE, this.OnProximityListUpdate.Invoke);

        this.sfs.AddEventListener(SFSEvent.MMOITEM_VARIABLES_UPDATE, this.OnMMOItemVariablesUpdate.Invoke);
    }

    public void Connect()
    {
        // An earlier client is disconnected before Init builds the new one.
        this.Disconnect();
        this.Init();
        // Connecting is asynchronous: the outcome arrives later as a CONNECTION event, handled by
        // OnConnectionInternal.
        this.sfs.Connect(this.sfsConfig.ToConfigData());
    }

    /// <summary>
    /// Does nothing when no client exists. Otherwise it closes the client and clears sfs, which
    /// ends any waiting SendRequest coroutines without sending.
    /// </summary>
    public void Disconnect()
    {
        if (this.sfs != null)
        {
            this.sfs.Disconnect();
            this.sfs = null;
        }
    }

    public void Login(string username)
    {
        // Login passes false for isLoggedIn because it must go out before MySelf exists, so it
        // waits only for the connection.
        this.StartCoroutine(SendRequest(new LoginRequest(username), false));
    }

    public void Login(string username, string password)
    {
        this.StartCoroutine(SendRequest(new LoginRequest(username, password), false));
    }

    public void Login(string username, string password, string zoneName)
    {
        this.StartCoroutine(SendRequest(new LoginRequest(username, password, zoneName), false));
    }

    public void Login(string username, string password, string zoneName, SFSObject parameters)
    {
        this.StartCoroutine(SendRequest(new LoginRequest(username, password, zoneName, parameters), false));
    }

    public void Logout()
    {
        this.StartCoroutine(SendRequest(new LogoutRequest()));
    }

    public void SendExtensionRequest(string cmd, SFSObject param)
    {
        this.StartCoroutine(SendRequest(new ExtensionRequest(cmd, param)));
    }

    public void SendExtensionRequest(string cmd, SFSObject param, Room room)
    {
        this.StartCoroutine(SendRequest(new ExtensionRequest(cmd, param, room)));
    }

    public void SendCreateRoomRequest(RoomSettings settings)
    {
        this.StartCoroutine(SendRequest(new CreateRoomRequest(settings)));
    }

    public void SendCreateRoomRequest(RoomSettings settings, bool autoJoin)
    {
        this.StartCoroutine(SendRequest(new CreateRoomRequest(settings, autoJoin)));
    }

    public void SendJoinRoomRequest(string roomName)
    {
        this.StartCoroutine(SendRequest(new JoinRoomRequest(roomName)));
    }

    public void SendJoinRoomRequest(string roomName, string password)
    {
        this.StartCoroutine(SendRequest(new JoinRoomRequest(roomName, password)));
    }

    public void SendLeaveRoomRequest()
    {
        this.StartCoroutine(SendRequest(new LeaveRoomRequest()));
    }

    public void SendLeaveRoomRequest(Room room)
    {
        this.StartCoroutine(SendRequest(new LeaveRoomRequest(room)));
    }

    public void SendSetUserVariablesRequest(List<UserVariable> variables)
    {
        this.StartCoroutine(SendRequest(new SetUserVariablesRequest(variables)));
    }

    public void SendSetRoomVariablesRequest(List<RoomVariable> variables)
    {
        this.StartCoroutine(SendRequest(new SetRoomVariablesRequest(variables)));
    }

    /// <summary>
    /// The array is copied into a list because SetRoomVariablesRequest takes a list here, and the
    /// room argument names the target room.
    /// </summary>
    public void SendSetRoomVariablesRequest(RoomVariable[] roomVariables, Room room)
    {
        List<RoomVariable> variables = new List<RoomVariable>();
        variables.AddRange(roomVariables);
        this.StartCoroutine(SendRequest(new SetRoomVariablesRequest(variables, room)));
    }

    public void SendPublicMessageRequest(string message)
    {
        this.StartCoroutine(SendRequest(new PublicMessageRequest(message)));
    }

    public void SendPublicMessageRequest(string message, ISFSObject parameters)
    {
        this.StartCoroutine(SendRequest(new PublicMessageRequest(message, parameters)));
    }

    public void SendPublicMessageRequest(string message, ISFSObject parameters, Room room)
    {
        this.StartCoroutine(SendRequest(new PublicMessageRequest(message, parameters, room)));
    }

    public void SendSetUserPositionRequest(Vec3D position)
    {
        this.StartCoroutine(SendRequest(new SetUserPositionRequest(position)));
    }

    /// <summary>
    /// The loop condition reads as (client exists and is not connected) or (login required, client
    /// exists and MySelf unset), and it is checked once per frame. Example: a join request sent
    /// while connected but before login waits until login sets MySelf, then goes out. If the client
    /// never existed or goes away while waiting, the loop ends and the request is dropped.
    /// </summary>
    private IEnumerator SendRequest(BaseRequest request, bool isLoggedIn = true)
    {
        while (this.sfs != null && !this.sfs.IsConnected || (isLoggedIn && this.sfs != null && this.sfs.MySelf == null))
        {
            yield return null;
        }

        if (this.sfs == null)
            yield break;
        
        this.sfs.Send(request);
    }

    private void OnConnectionInternal(BaseEvent evt)
    {
        if ((bool) evt.Params["success"] == true)
        {
            // initCrypto is never set true here, so the crypto step is skipped and success is
            // reported directly.
            if (this.initCrypto)
            {
                this.sfs.InitCrypto();
            }
            else
            {
                this.OnConnectionSuccess.Invoke();
            }
        }
        else
        {
            // The same maintenance message is reported whatever caused the failure.
            this.OnConnectionFailure.Invoke("Server in maintenance");
        }
    }

    /// <summary>
    /// Reached only when InitCrypto ran; its success completes the connection just as
    /// OnConnectionInternal would.
    /// </summary>
    private void OnEncryptionInitialized(BaseEvent evt)
    {
        if ((bool) evt.Params["success"] == true)
        {
            Debug.Log("--- Cryptography initialised ----");
            this.OnConnectionSuccess.Invoke();
        }
        else
        {
            this.OnConnectionFailure.Invoke("Encryption initialization failed. Caused by: " + (string) evt.Params["errorMsg"]);
        }
    }

    /// <summary>
    /// Clearing sfs before notifying means listeners see no client, Update stops pumping events and
    /// pending requests are dropped. A new Connect is needed to resume.
    /// </summary>
    private void OnConnectionLostInternal(BaseEvent evt)
    {
        this.sfs = null;
        this.OnConnectionLost.Invoke(evt);
    }
}
