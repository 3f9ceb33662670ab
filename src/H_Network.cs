/*
 * Runs the multiplayer lobby and the in-room synchronisation of a ship game over Photon PUN. Lobby
 * buttons and toggles, whose settings are saved through H_Core keys, start random or named joins,
 * and PUN callbacks report progress into a small chat box. FixedUpdate drives the timers: chat
 * hiding, the auto-find join, a status refresh, reconnection during gameplay and two periodic
 * broadcast loops. While in a room, the local ship and the AI ships are sent to other clients as
 * Shp (appearance and stats) and ShpHPcrd (position, HP, boarding) RPCs, and the PunRPC handlers
 * match incoming data to local Ship and MapShip objects by UniqueID, creating, updating or
 * destroying them. The static photonView is set in Start, so every static sender works only after
 * some instance has started.
 */
using UnityEngine;
using ExitGames.Client.Photon;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class H_Network : UnityEngine.MonoBehaviour {

    /// <summary>
    /// Lowered by one for each automatic reconnection attempt made in FixedUpdate during main
    /// gameplay, and attempts stop at 0. Being public and static, it is shared by all instances,
    /// and nothing here resets it.
    /// </summary>
    public static int Reconnect_Probes = 3;  

    /// <summary>
    /// Saved under "mulopn". It is passed as the visibility flag when a named room is created, and
    /// a toggle applies it to the current room at once.
    /// </summary>
    private static bool MUL_OPEN_GAME = false;
    /// <summary>
    /// Saved under "mulfnd". When true, a successful connection arms TimeToConnect, so FixedUpdate
    /// requests a random join 2 seconds later.
    /// </summary>
    private static bool MUL_AUTOFIND = false;
    /// <summary>
    /// Set true by a random join request and false by a named join. It picks the JoinedTo label
    /// text and hides OpenPublicBtn in random rooms.
    /// </summary>
    private static bool LastJoinToRandom = false;
    /// <summary>
    /// Saved under "mulall", with true as the default. When set, the local ship is sent as allied
    /// to all in Shp, and incoming named players of another fraction are not shifted into the enemy
    /// range.
    /// </summary>
    private static bool MUL_ALL_ALLAY;

    public Text StatusText;    
    public GameObject MAIN_List;
    public GameObject FIRST_PANEL;
    public GameObject AutoFindON;
    public GameObject ANYGAME;
    public Text JoinedTo;
    public GameObject ON_openpublic;
    public GameObject ON_allies;
    public GameObject OpenPublicBtn;
    public Text player1_name;
    public Text player2_name;
    public Text player3_name;    
    public GameObject LOADING;    
    public GameObject PRIVATE;
    public Button joinOrCreate;
    public InputField RoomName;
    /// <summary>
    /// Countdown in seconds for the auto-find join. It is only counted down while MUL_AUTOFIND is
    /// on and the value is above zero.
    /// </summary>
    private float TimeToConnect = 0f;
    public GameObject Offline;

    public GameObject NewChatBG;
    public Text NewChatText;
    public InputField NewChatInput;

    public GameObject OtherShipOnMap_Prefab;

    /// <summary>
    /// Set in Awake to the instance that woke last. The join-failure callbacks read the room name
    /// through it.
    /// </summary>
    public static H_Network singletone;
    /// <summary>
    /// Used by the Collosus RPC when an attack lands within range of the local ship, so it must be
    /// assigned before such a message arrives.
    /// </summary>
    public static ColossusAttack SynchromizeIT_collosus;

    public string GameVersion;

    public int Room_Players_Max;
    /// <summary>
    /// Seconds between reconnection attempts while disconnected during main gameplay.
    /// </summary>
    public float ReconectrFrequencySec;
    /// <summary>
    /// Period in seconds of the Shp broadcast. SendFrec1 accumulates fixed time against it and
    /// resets to 0 each time it fires.
    /// </summary>
    public float SendDataFrequency1;
    private float SendFrec1 = 0f;
    /// <summary>
    /// Period of the ShpHPcrd and boarding broadcast, counted by SendFrec2 the same way.
    /// </summary>
    public float SendDataFrequency2;
    private float SendFrec2 = 0f;

    /// <summary>
    /// Shared by all instances and by the static senders. It is assigned in Start, and every RPC in
    /// this class goes through it.
    /// </summary>
    private static PhotonView photonView = null;
    private float ReconnectTimer = 0f;
    /// <summary>
    /// Accumulates fixed time so the status UI is refreshed about every 0.5 seconds instead of on
    /// every step.
    /// </summary>
    private float timer = 0f;
    /// <summary>
    /// Seconds left before the chat box hides. Chat events reset it to 3, 5 or 7, and FixedUpdate
    /// counts it down only while the chat input is hidden.
    /// </summary>
    private float ChatHideTimer = 0f;


    void OnJoinedRoom()
    {
        // inRoom is already true here, so NewSay shows the message locally and also sends it to
        // the other players.
        NewSay("joined the game");

        // The counters are preloaded. SendFrec1 starts 0.1 s short of its period, so the first Shp
        // goes out about 0.1 s after joining. SendFrec2 starts above its period, so ShpHPcrd goes
        // out on the first in-room fixed step.
        SendFrec1 = SendDataFrequency1 - 0.1f;
        SendFrec2 = SendDataFrequency2 + 1f;
    }

    /// <summary>
    /// Reached when a named join from JoinOrCreate fails. The client then tries to create a room
    /// with the same name.
    /// </summary>
    void OnPhotonJoinRoomFailed()
    {
        NewSay("Failed join to `" + singletone.RoomName.text + "` room. Trying to create it.");

        // Uses the same name, visibility from MUL_OPEN_GAME, an open room and Room_Players_Max as
        // the player cap. A failure here ends in OnPhotonCreateRoomFailed.
        PhotonNetwork.CreateRoom(singletone.RoomName.text, MUL_OPEN_GAME, true, Room_Players_Max);
    }

    void OnPhotonCreateRoomFailed()
    {
        // Only reports the failure in chat, and no further attempt is made.
        NewSay("Failed to create `" + singletone.RoomName.text + "` room. Try other RoomName");
    }

    void OnPhotonPlayerDisconnected(PhotonPlayer netPlayer)
    {
        // Both remote name slots are cleared on any leave. The Shp handler fills them again from
        // the next incoming broadcasts that carry a name.
        player2_name.text = "-";
        player3_name.text = "-";
    }

    void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        // Cleared in the same way when someone joins, so the slots are rebuilt from fresh Shp data
        // in arrival order.
        player2_name.text = "-";
        player3_name.text = "-";
    }

    void OnDisconnectedFromPhoton()
    {
        // Completes a region switch. ChangeRegion stores the chosen index in SelectAnotherRegion
        // and disconnects, and this callback reconnects to that region. Index 0 picks the best
        // cloud server, and 1 to 5 map to EU, US, AU, Asia and JP.
        Debug.Log("Disconnected");

        if (SelectAnotherRegion != -1)
        {
            if (SelectAnotherRegion == 0)
            {
                PhotonNetwork.ConnectToBestCloudServer(GameVersion);
            }
            else if (SelectAnotherRegion == 1)
            {
                PhotonNetwork.ConnectToRegion(CloudRegionCode.eu, GameVersion);
            }
            else if (SelectAnotherRegion == 2)
            {
                PhotonNetwork.ConnectToRegion(CloudRegionCode.us, GameVersion);
            }
            else if (SelectAnotherRegion == 3)
            {
                PhotonNetwork.ConnectToRegion(CloudRegionCode.au, GameVersion);
            }
            else if (SelectAnotherRegion == 4)
            {
                PhotonNetwork.ConnectToRegion(CloudRegionCode.asia, GameVersion);
            }
            else if (SelectAnotherRegion == 5)
            {
                PhotonNetwork.ConnectToRegion(CloudRegionCode.jp, GameVersion);
            }
            // Reset to -1 after any pending value, even one outside 0 to 5, so a later ordinary
            // disconnect does not trigger another region connection from here.
            SelectAnotherRegion = -1;
        }
    }

    void OnConnectedToPhoton()
    {
        if (MUL_AUTOFIND)
        {
            // With auto-find on, the random join is scheduled 2 seconds after connecting, through
            // FixedUpdate's TimeToConnect countdown.
            TimeToConnect = 2f;
        }

        Debug.Log("Connected");
    }

    void OnPhotonRandomJoinFailed()
    {
        NewSay("Failed to join random room. Trying to create it.");
        // A random join that finds no room creates a room with a null name, which PUN fills with a
        // generated one. The room is always visible and open, whereas named rooms take their
        // visibility from MUL_OPEN_GAME.
        PhotonNetwork.CreateRoom(null, true, true, Room_Players_Max);
    }

    void OnLeftRoom()
    {
        Debug.Log("Leave Room");
    }

    /// <summary>
    /// Set when BTN_JoinRandomGme is pressed while already in a room. The room is left first, and
    /// the join is retried once the client is back on the master server or in the lobby.
    /// </summary>
    private bool JoinRandomAfterLeave = false;

    void OnConnectedToMaster()
    {
        JoinRandomIfPending();
    }

    void OnJoinedLobby()
    {
        JoinRandomIfPending();
    }

    private void JoinRandomIfPending()
    {
        // The flag is cleared before BTN_JoinRandomGme is called, so only one join request is made
        // even if OnConnectedToMaster and OnJoinedLobby both fire.
        if (JoinRandomAfterLeave)
        {
            JoinRandomAfterLeave = false;
            BTN_JoinRandomGme();
        }
    }

    void Awake()
    {
        // Set before anything else, because the join-failure callbacks read RoomName through this
        // static.
        singletone = this;

        // Starting layout: only FIRST_PANEL and the Offline indicator are shown. FixedUpdate hides
        // Offline once the connection state is Connected.
        MAIN_List.SetActive(false);
        FIRST_PANEL.SetActive(true);
        LOADING.SetActive(false);
        ANYGAME.SetActive(false);
        PRIVATE.SetActive(false);
        Offline.SetActive(true);
    }

    public void NewSay(string what)
    {
        // Every message, local or sent, keeps the chat box visible for 5 s.
        ChatHideTimer = 5f;

        if (PhotonNetwork.inRoom)
        {
            // The local copy is shown as typed, with no name prefix and no AntiBlackword
            // filtering. Only the copy sent to others is filtered and prefixed.
            NewChat(what);
            what = H_Localization.AntiBlackword(what);
            // Receivers run the NewChat RPC below, which appends the colour-tagged sender name
            // from H_profile.SENDPlayerName in front of the filtered text.
            photonView.RPC("NewChat", PhotonTargets.Others, "<color=#00BFFFFF>[" + H_profile.SENDPlayerName + "]</color> " + what);
        }
        else
        {
            // Outside a room the message is only shown locally, which is how join failures and
            // lobby notices appear.
            NewChat(what);
        }
    }

    public void Say(int what)
    {
        // Hides the preset-phrase list as soon as a phrase is picked.
        NEW_UI_aditional.singletne.UI_chat_list.SetActive(false);

        // Sends only the phrase index. Every client, this one included (PhotonTargets.All), looks
        // up the text itself in its own UI_chat_list, so all clients need the list in the same
        // order.
        photonView.RPC("Chat", PhotonTargets.All, "<color=#00BFFFFF>[" + H_profile.SENDPlayerName + "]</color> ", what);
        ChatHideTimer = 5f;
    }

    public void ShpFrmClnt(int unqid,int hp_c,int hp_t, bool def)
    {
        // Sends case HP, team HP and the defeated flag of one ship. Others apply them in
        // ShpHPfromClient. Nothing is sent outside a room.
        if (PhotonNetwork.inRoom)
        {
            photonView.RPC("ShpHPfromClient", PhotonTargets.Others, unqid, hp_c, hp_t, def);
        }
    }

    public void ArtefCaller(int WhoUseID, int slotUse, float power, int OctTargID, int LotTargID, int flameTargID)
    {
        // Others resolve the ids to ships in Artef_USE and replay RunArtefact there. Nothing is
        // sent outside a room.
        if (PhotonNetwork.inRoom)
        {
            photonView.RPC("Artef_USE", PhotonTargets.Others, WhoUseID, slotUse, power, OctTargID, LotTargID, flameTargID);
        }
    }

    void Start()
    {
        // Must run before any RPC is sent, because every sender uses this cached view.
        photonView = PhotonView.Get(this);

        // An unknown saved value leaves the region label as it was set in the scene. RegionSaved
        // is static, so it carries over between instances.
        H_Core.LOAD_int("regNetw", ref RegionSaved, 0);

        if (RegionSaved == 0)
        {
            RegionText.text = "Auto";
        }

        if (RegionSaved == 1)
        {
            RegionText.text = "EU";
        }

        if (RegionSaved == 2)
        {
            RegionText.text = "US";
        }

        if (RegionSaved == 3)
        {
            RegionText.text = "AU";
        }

        if (RegionSaved == 4)
        {
            RegionText.text = "Asia";
        }

        if (RegionSaved == 5)
        {
            RegionText.text = "JP";
        }

        // Open-to-public and auto-find default to false and allies default to true when nothing is
        // saved. Each value is then mirrored on its indicator object.
        H_Core.LOAD_bool("mulopn", ref MUL_OPEN_GAME, false);
        H_Core.LOAD_bool("mulall", ref MUL_ALL_ALLAY, true);
        H_Core.LOAD_bool("mulfnd", ref MUL_AUTOFIND, false);

        ON_openpublic.SetActive(MUL_OPEN_GAME);
        ON_allies.SetActive(MUL_ALL_ALLAY);
        AutoFindON.SetActive(MUL_AUTOFIND);
    }

    public void Toggle_AutoFind()
    {
        // Turning auto-find on also starts a random join at once. Turning it off leaves the
        // current room and connection as they are.
        MUL_AUTOFIND = !MUL_AUTOFIND;

        H_Core.SAVE_bool("mulfnd", MUL_AUTOFIND);
        AutoFindON.SetActive(MUL_AUTOFIND);

        if (MUL_AUTOFIND)
        {
            BTN_JoinRandomGme();
        }
    }

    public void BTN_JoinRandomGme()
    {
        // Three cases follow. In a room, the client leaves and defers the join. When connected, it
        // requests a random room. Otherwise only MAIN_List is opened and nothing else happens.
        MAIN_List.SetActive(true);

        if (PhotonNetwork.inRoom)
        {
            LeaveRoom();
            // LeaveRoom only starts the leave. The flag is picked up later by JoinRandomIfPending
            // from the master or lobby callback.
            JoinRandomAfterLeave = true;
            return;
        }

        if (PhotonNetwork.connectionState == ConnectionState.Connected)
        {
            FIRST_PANEL.SetActive(false);
            LOADING.SetActive(true);
            // The player cap is cast to byte, so Room_Players_Max must lie between 0 and 255 to
            // keep its value.
            PhotonNetwork.JoinRandomRoom(null, (byte)Room_Players_Max);

            // FixedUpdate swaps LOADING for ANYGAME once inRoom becomes true, and this flag makes
            // it show the random-join label.
            LastJoinToRandom = true;
        }
    }

    public void Toggle_openToPublic()
    {
        MUL_OPEN_GAME = !MUL_OPEN_GAME;

        ON_openpublic.SetActive(MUL_OPEN_GAME);
        H_Core.SAVE_bool("mulopn", MUL_OPEN_GAME);

        if (PhotonNetwork.inRoom)
        {
            // The current room changes visibility at once. OpenPublicBtn, which calls this, is
            // shown only to the master client of a named room.
            PhotonNetwork.room.visible = MUL_OPEN_GAME;
        }
    }

    public void Toggle_allay()
    {
        // Only saved and shown here. It takes effect in the next Shp broadcast and when incoming
        // Shp messages are handled.
        MUL_ALL_ALLAY = !MUL_ALL_ALLAY;

        ON_allies.SetActive(MUL_ALL_ALLAY);
        H_Core.SAVE_bool("mulall", MUL_ALL_ALLAY);
    }

    public void LeaveRoom()
    {
        // Announced before leaving, while inRoom is still true, so the message reaches the others.
        NewSay("has left the game");
        
        Debug.Log("Invoke Disconnect!");

        // The if has no braces, so it governs only the LeaveRoom call. The room is left only when
        // connected and in the Joined state.
        if (PhotonNetwork.connectionState == ConnectionState.Connected && PhotonNetwork.connectionStateDetailed == PeerState.Joined) 

        PhotonNetwork.LeaveRoom();

    }

    public void JoinOrCreate()
    {
        // The name must be longer than 3 characters, must not be the placeholder text, the client
        // must be connected and must not already be joined. For example, "abc" is rejected and
        // "abcd" passes. A failed join is handled by OnPhotonJoinRoomFailed, which creates the
        // room.
        if (RoomName.text.Length > 3 && RoomName.text != "Enter game name" && PhotonNetwork.connectionStateDetailed != PeerState.Joined && PhotonNetwork.connectionState == ConnectionState.Connected)
        {
            PhotonNetwork.JoinRoom(RoomName.text);
            LastJoinToRandom = false;
            PRIVATE.SetActive(false);
            LOADING.SetActive(true);
        }
    }

    public void OnChangeRoomName()
    {
        // Enables the button once the name has 3 or more characters, while JoinOrCreate itself
        // needs at least 4.
        joinOrCreate.interactable = RoomName.text.Length > 2;
    }

    public void Toggle_LIST_ref()
    {
        // Offline is active whenever the connection state is not Connected, as set in FixedUpdate,
        // so the list can only be toggled while connected.
        if (!Offline.activeSelf)
        {
            MAIN_List.SetActive(!MAIN_List.activeSelf);
        }
    }

    public void ShowJoinMenu()
    {
        PRIVATE.SetActive(true);

        // The placeholder is set only when the field is empty, so a name typed earlier is kept.
        // JoinOrCreate refuses the placeholder text.
        if (RoomName.text == string.Empty)
        {
            RoomName.text = "Enter game name";
        }

        RoomName.Select();
    }

    void Update()
    {
        // Captured on key-down: if a message window or result window was open when Enter went
        // down, the matching key-up is ignored, so closing those windows with Enter does not open
        // or send chat.
        if (Input.GetKeyDown(KeyCode.Return))
        {
            WindowQuestWhenStartEnter = H_Message.singletone.MsgWin.activeSelf || M_Event_ResultWin.singletone.MySelf.activeSelf;
        }

        if (PhotonNetwork.inRoom && Input.GetKeyUp(KeyCode.Return) && !WindowQuestWhenStartEnter)
        {
            // An open input sends its text unless it is empty or still the placeholder, then
            // closes. The hide timer then runs down from the value NewSay set.
            if (NewChatInput.gameObject.activeSelf)
            {
                if (NewChatInput.text.Length > 0 && NewChatInput.text != "enter message")
                {
                    NewSay(NewChatInput.text);
                }
                NewChatInput.gameObject.SetActive(false);
            }
            else
            {
                if (!NewChatText.gameObject.activeSelf || !NewChatInput.gameObject.activeSelf)
                {
                    // A closed input opens the whole chat box with the placeholder text, focused,
                    // and with a fresh 5 s hide timer.
                    NewChatBG.SetActive(true);
                    NewChatText.gameObject.SetActive(true);
                    NewChatInput.gameObject.SetActive(true);
                    ChatHideTimer = 5f;

                    NewChatInput.text = "enter message";
                    NewChatInput.ActivateInputField();
                    NewChatInput.Select();
                }
            }
        }
    }

    public void BoardingFly(Ship kuda)
    {
        if (PhotonNetwork.inRoom)
        {
            // Others run ABrdFly, where only the client whose own ship has this UniqueID calls
            // FlyHere on its boarding view.
            photonView.RPC("ABrdFly", PhotonTargets.Others, kuda.UniqueID);
        }
    }

    public GameObject RegionList;
    public Text RegionText;
    /// <summary>
    /// Region index from 0 to 5 (Auto, EU, US, AU, Asia, JP), used by the reconnector in
    /// FixedUpdate. Being static, it is shared by all instances.
    /// </summary>
    private static int RegionSaved = 0;
    /// <summary>
    /// -1 while no region switch is pending. Otherwise it holds the region OnDisconnectedFromPhoton
    /// connects to next.
    /// </summary>
    private int SelectAnotherRegion = -1;

    public void ToggleRegionList()
    {
        RegionList.SetActive(!RegionList.activeSelf);
    }

    public void ChangeRegion(int ID)
    {
        // Closes the list, relabels, saves and then disconnects. The new region is reached from
        // OnDisconnectedFromPhoton. For example, ID 2 shows "US", saves 2 under "regNetw", and the
        // disconnect callback then connects to the US region.
        RegionList.SetActive(false);

        if (ID == 0)
        {
            RegionText.text = "Auto";
        }

        if (ID == 1)
        {
            RegionText.text = "EU";
        }

        if (ID == 2)
        {
            RegionText.text = "US";
        }

        if (ID == 3)
        {
            RegionText.text = "AU";
        }

        if (ID == 4)
        {
            RegionText.text = "Asia";
        }

        if (ID == 5)
        {
            RegionText.text = "JP";
        }

        // Both are set, so the region switch and later reconnections use the new choice. An ID
        // outside 0 to 5 is still saved, but no label or region matches it.
        SelectAnotherRegion = RegionSaved = ID;
        H_Core.SAVE_int("regNetw", RegionSaved);

        PhotonNetwork.Disconnect();
    }

    void FixedUpdate()
    {
        /// Chat hide after timeout
        if (ChatHideTimer > 0f && !NewChatInput.gameObject.activeSelf)
        {
            // Time only counts while the input is hidden, so the chat does not vanish while the
            // player is typing.
            ChatHideTimer -= Time.fixedDeltaTime;
            if (ChatHideTimer <= 0f)
            {
                NewChatBG.SetActive(false);
                NewChatText.gameObject.SetActive(false);
                NewChatInput.gameObject.SetActive(false);
            }
        }


        if (MUL_AUTOFIND)
        {
            if (TimeToConnect > 0f)
            {
                // TimeToConnect is not re-armed after firing, so each successful connection with
                // auto-find on gives one join request.
                TimeToConnect -= Time.fixedDeltaTime;
                if (TimeToConnect <= 0f)
                {
                    /// Request RANDOM REQUEST
                    BTN_JoinRandomGme();
                }
            }
        }

        timer += Time.fixedDeltaTime;

        // The accumulator resets to 0 rather than subtracting 0.5, so leftover time is dropped and
        // refreshes come a little over 0.5 s apart.
        if (timer > 0.5f)
        {
            timer = 0f;

            /// SHOW STATUS and JOINED TO
            StatusText.text = PhotonNetwork.connectionState.ToString();
            Offline.SetActive(PhotonNetwork.connectionState != ConnectionState.Connected);
            // OpenPublicBtn is shown only to the master client of a room joined by name.
            OpenPublicBtn.SetActive(!LastJoinToRandom && PhotonNetwork.isMasterClient);

            // LOADING being shown while inRoom is true means a join just succeeded. The lobby
            // panels are then swapped for ANYGAME, and the local name fills slot 1.
            if (LOADING.activeSelf && PhotonNetwork.inRoom)
            {
                LOADING.SetActive(false);
                MAIN_List.SetActive(false);
                ANYGAME.SetActive(true);

                player1_name.text = H_profile.PlayerName;

                if (LastJoinToRandom)
                {
                    JoinedTo.text = H_Localization.GetTextLang("JoinedTo:") + " " + H_Localization.GetTextLang("Radnom");
                }
                else
                {
                    JoinedTo.text = H_Localization.GetTextLang("JoinedTo:") + " " + PhotonNetwork.room.name;
                }
            }
        }


        if (H_Core.Main_Gameplay)
        {
            /// RE-CONNECTOR
            if (PhotonNetwork.connectionState == ConnectionState.Disconnected)
            {
                // Attempts happen only while disconnected in main gameplay and while probes
                // remain. For example, with 3 probes and ReconectrFrequencySec at 5, at most three
                // attempts are made, about 5 s apart, and then reconnection stops.
                if (Reconnect_Probes > 0)
                {

                    ReconnectTimer += Time.fixedDeltaTime;
                    if (ReconnectTimer > ReconectrFrequencySec)
                    {
                        // Uses the saved region, not SelectAnotherRegion, so reconnections return
                        // to the last region the player chose.
                        ReconnectTimer = 0f;

                        /// 0_Auto
                        /// 1_EU
                        /// 2_US
                        /// 3_AU
                        /// 4_ASIA
                        /// 5_JP
                        if (RegionSaved == 0)
                        {
                            PhotonNetwork.ConnectToBestCloudServer(GameVersion);
                        }
                        else
                        if (RegionSaved == 1)
                        {
                            PhotonNetwork.ConnectToRegion(CloudRegionCode.eu, GameVersion);
                        }
                        else
                        if (RegionSaved == 2)
                        {
                            PhotonNetwork.ConnectToRegion(CloudRegionCode.us, GameVersion);
                        }
                        else
                        if (RegionSaved == 3)
                        {
                            PhotonNetwork.ConnectToRegion(CloudRegionCode.au, GameVersion);
                        }
                        else
                        if (RegionSaved == 4)
                        {
                            PhotonNetwork.ConnectToRegion(CloudRegionCode.asia, GameVersion);
                        }
                        else
                        if (RegionSaved == 5)
                        {
                            PhotonNetwork.ConnectToRegion(CloudRegionCode.jp, GameVersion);
                        }
                        // A probe is used up even when RegionSaved matches no branch and no
                        // connection is tried.
                        Reconnect_Probes--;
                    }
                }
            }
        }


        /// Sync 1
        if (PhotonNetwork.inRoom)
        {
            // Each ship in Sync 1 goes out as its own Shp RPC: first the local ship, then the AI
            // ships.
            SendFrec1 += Time.fixedDeltaTime;
            if (SendFrec1 > SendDataFrequency1)
            {
                SendFrec1 = 0f;

                /// SHIP MY
                Vector3 pos = T_Core.MyShip.transform.position;
                // While the global map is shown, the map marker replaces the 3D transform. Its
                // virtual point scaled by SCALE_COORD becomes the position, and its negated z
                // angle plus 90 becomes the rotation.
                float rot = T_Core.MyShip.Ship_RotationCurr360;

                /// OnMap position
                if (NewGlobalMap.MapShowed)
                {
                    pos = NewGlobalMap.singletone.ShipPointVirtual * NewGlobalMap.SCALE_COORD;
                    rot = -NewGlobalMap.singletone.ShipPoint.localRotation.eulerAngles.z + 90f;
                }

                // The first argument is ConfigPanel.__SHIP_FROM_LIST. Receivers pass a value of 0
                // or more straight to InitShipAsPlayer and read a value of -n as child n-1 of the
                // enemy ship list. The last argument marks the sender as allied to all when
                // MUL_ALL_ALLAY is on or the ship is on layer 11.
                photonView.RPC("Shp", PhotonTargets.Others,
                    ConfigPanel.__SHIP_FROM_LIST,
                    T_Core.MyShip.UniqueID,
                    pos,
                    rot,
                    NewGlobalMap.MapShowed, NewGlobalMap.CurrentMapNumber,
                    T_Core.MyShip.PoisonTimer, T_Core.MyShip.FireOnShip, T_Core.MyShip.BlindTimer,
                    T_Core.MyShip.ESC_SURREND, T_Core.MyShip.FlagIndex, T_Core.MyShip.FracIndex, T_Core.MyShip.HerbIndex,
                    T_Core.MyShip.CaseColor, T_Core.MyShip.Max_HP_case.Get(), T_Core.MyShip.Max_HP_parus.Get(), T_Core.MyShip.Max_HP_team.Get(),
                    T_Core.MyShip.DefenceCase, T_Core.MyShip.DefenceParus, T_Core.MyShip.DefenceTeam,
                    T_Core.MyShip.DecoInx_Aura, T_Core.MyShip.DecoInx_Bort,
                    T_Core.MyShip.DecoInx_Nose, T_Core.MyShip.DecoInx_Path,
                    T_Core.MyShip.DecoInx_Watr,
                    H_profile.SENDPlayerName, ((MUL_ALL_ALLAY) || (T_Core.MyShip.gameObject.layer == 11))
                    );

                /// SHIP TOWER
                for (int i = 0; i < Ship.ShipsArray.Length; i++)
                {
                    // AI ships are sent with ParamsLink.MyArrayNumber as the link, an empty name
                    // and no ally flag. Defeated ones are skipped unless they are towers, and
                    // towers with more than one shoot point are not sent in this loop.
                    Ship sp = Ship.ShipsArray[i].GetComponent<Ship>();
                    if (sp.is_AI)
                    {
                        if (!sp.DEFEATED || sp.IsTower)
                        {
                            if (sp.IsTower && sp.MyShootPoints.childCount > 1)
                            {

                            }
                            else
                            {
                                photonView.RPC("Shp", PhotonTargets.Others,
                                    sp.ParamsLink.MyArrayNumber,
                                    sp.UniqueID,
                                    sp.transform.position,
                                    sp.Ship_RotationCurr360,
                                    NewGlobalMap.MapShowed, NewGlobalMap.CurrentMapNumber,
                                    sp.PoisonTimer, sp.FireOnShip, sp.BlindTimer,
                                    sp.ESC_SURREND, sp.FlagIndex, sp.FracIndex, sp.HerbIndex,
                                    sp.CaseColor, sp.Max_HP_case.Get(), sp.Max_HP_parus.Get(), sp.Max_HP_team.Get(),
                                    sp.DefenceCase, sp.DefenceParus, sp.DefenceTeam,
                                    sp.DecoInx_Aura, sp.DecoInx_Bort,
                                    sp.DecoInx_Nose, sp.DecoInx_Path,
                                    sp.DecoInx_Watr, "", false
                                    );
                            }
                        }
                    }
                }
            }



            /// Sync 2
            SendFrec2 += Time.fixedDeltaTime;
            if (SendFrec2 > SendDataFrequency2)
            {
                // Sync 2 runs on its own counter in the same fixed step, so its boarding and HP
                // data can go out in the same step as Sync 1 or in a different one.
                SendFrec2 = 0f;

                /// BOARDING SITUATION!
                if ((T_Core.MyShip.UnderAbordage != null) && (T_Core.MyShip.UnderAbordage.MultiplayerName.Length > 1))
                {
                    // This side's crew is sent keyed by the opponent's id, and the receiver
                    // applies it in ABrd to its UnderAbordage crew. The shield and reload values
                    // ride along for slots below HalfCrew.
                    for (int i = 0; i < T_Core.MyShip.BoardingMAIN._CrewAsCrew.Length; i++)
                    {
                        photonView.RPC("ABrd", PhotonTargets.Others, T_Core.MyShip.UnderAbordage.UniqueID, i, T_Core.MyShip.BoardingMAIN._CrewAsCrew[i].HPmul20,
                            T_Core.MyShip.BoardingMAIN._CrewAsCrew[i].ImPriored, T_Core.MyShip.BoardingMAIN._CrewAsCrew[i].InShield,
                            T_Core.MyShip.BoardingMAIN._CrewAsCrew[i].ReloadTimer
                            );
                    }

                    // The opponent's crew HP and priority are sent keyed by the local ship's id,
                    // and the receiver applies them in ABrdEnem to its own crew. This loop also
                    // takes its length from the local crew array.
                    for (int i = 0; i < T_Core.MyShip.BoardingMAIN._CrewAsCrew.Length; i++)
                    {
                        photonView.RPC("ABrdEnem", PhotonTargets.Others, T_Core.MyShip.UniqueID, i,
                            T_Core.MyShip.UnderAbordage.BoardingMAIN._CrewAsCrew[i].HPmul20,
                            T_Core.MyShip.UnderAbordage.BoardingMAIN._CrewAsCrew[i].ImPriored
                            );
                    }
                }

                /// CASE AND HP PLAYER CALL TO OTHERS
                Vector3 posXX = T_Core.MyShip.transform.position;
                float rotXX = T_Core.MyShip.Ship_RotationCurr360;

                /// OnMap position
                if (NewGlobalMap.MapShowed)
                {
                    posXX = NewGlobalMap.singletone.ShipPointVirtual * NewGlobalMap.SCALE_COORD;
                    // Same map substitution as in Sync 1, but with 270 added instead of 90.
                    // ShpHPcrd receivers turn it into a marker angle with -Rotation + 180.
                    rotXX = -NewGlobalMap.singletone.ShipPoint.localRotation.eulerAngles.z + 270f;
                }

                // Stays 0 unless a boarding is under way and neither ship is defeated. The bool
                // argument of the RPC follows the same rule.
                int BordUnqID = 0;
                if (T_Core.MyShip.UnderAbordage != null)
                {
                    if (!T_Core.MyShip.DEFEATED && !T_Core.MyShip.UnderAbordage.DEFEATED)
                    {
                        BordUnqID = T_Core.MyShip.UnderAbordage.UniqueID;
                    }
                }

                // The final is_Me flag lets receivers update a map marker only for a player's own
                // ship, not for AI ships.
                photonView.RPC("ShpHPcrd", PhotonTargets.Others, T_Core.MyShip.UniqueID, (T_Core.MyShip.UnderAbordage != null) && (!T_Core.MyShip.DEFEATED && !T_Core.MyShip.UnderAbordage.DEFEATED),
                    BordUnqID, posXX, rotXX, NewGlobalMap.MapShowed, NewGlobalMap.CurrentMapNumber,
                T_Core.MyShip.case_HP.Get(), T_Core.MyShip.parus_HP.Get(), T_Core.MyShip.team_HP.Get(), T_Core.MyShip.Ship_TargetSpeed, T_Core.MyShip.ArtefactOnBoard[0], T_Core.MyShip.ArtefactOnBoard[1], T_Core.MyShip.ArtefactOnBoard[2], T_Core.MyShip.ArtefactOnBoard[3],
                T_Core.MyShip.is_Me);


                /// SHIP TOWER
                for (int i = 0; i < Ship.ShipsArray.Length; i++)
                {
                    // Unlike Sync 1, every AI ship is sent here, defeated ones and all towers
                    // included.
                    Ship sp = Ship.ShipsArray[i].GetComponent<Ship>();
                    if (sp.is_AI)
                    {
                        BordUnqID = 0;
                        if (sp.UnderAbordage != null)
                        {
                            if (!sp.DEFEATED && !sp.UnderAbordage.DEFEATED)
                            {
                                BordUnqID = sp.UnderAbordage.UniqueID;
                            }
                        }

                        photonView.RPC("ShpHPcrd", PhotonTargets.Others, sp.UniqueID, (sp.UnderAbordage != null) && (!sp.DEFEATED && !sp.UnderAbordage.DEFEATED),
                                BordUnqID, sp.transform.position, sp.Ship_RotationCurr360, NewGlobalMap.MapShowed, NewGlobalMap.CurrentMapNumber,
                                sp.case_HP.Get(), sp.parus_HP.Get(), sp.team_HP.Get(), sp.Ship_TargetSpeed, sp.ArtefactOnBoard[0], sp.ArtefactOnBoard[1], sp.ArtefactOnBoard[2], sp.ArtefactOnBoard[3],
                                sp.is_Me);
                    }
                }
            }
        }
        else
        {
            /// CHAT INPUT VISIBLE
            if (Input.GetKeyUp(KeyCode.Return) && !WindowQuestWhenStartEnter)
            {
                // Outside a room, Enter only closes an open chat input, and the box then hides
                // after 3 s.
                if (NewChatInput.gameObject.activeSelf)
                {
                    NewChatInput.gameObject.SetActive(false);
                    ChatHideTimer = 3f;
                }
            }
        }
    }

    /// <summary>
    /// Written on Enter key-down in Update and read on key-up in both Update and FixedUpdate.
    /// </summary>
    private bool WindowQuestWhenStartEnter = false;


    public static void SetOpenDoor(int crdx, int crdz)
    {
        // Receivers compare the values with the rounded x and z of each gate, so passing the
        // rounded position of a gate opens that gate on every other client.
        photonView.RPC("OpenDoor", PhotonTargets.Others, crdx, crdz);        
    }

    public static void CallCollosus(Vector3 coord, int cntAttak)
    {
        // Only receivers that are not on the global map and are within 50 units of coord run the
        // attack.
        photonView.RPC("Collosus", PhotonTargets.Others, coord, cntAttak);
    }

    public static void SendRain()
    {
        // Sends the current Events.RAIN state. Nothing is sent while the global map is shown.
        if (!NewGlobalMap.MapShowed)
        {
            photonView.RPC("Rain", PhotonTargets.Others, Events.RAIN);          
        }
    }

    #region SYNC RPC

    [PunRPC]
    void OpenDoor(int crdx, int crdz)
    {
        // The search goes through every Gates object, so all gates that round to the same x and z
        // open. When none match, nothing happens.
        foreach (Gates gt in FindObjectsOfType(typeof(Gates)))
        {
            if (Mathf.RoundToInt(gt.transform.position.x) == crdx)
            {
                if (Mathf.RoundToInt(gt.transform.position.z) == crdz)
                {
                    gt.Opened = true;
                }
            }
        }
    }

    [PunRPC]
    void Chat(string sayString, int say)
    {
        // An index outside the phrase list is dropped before any UI change.
        if (say < 0 || say >= NEW_UI_aditional.singletne.UI_chat_list.transform.childCount)
        {
            return;
        }

        ChatHideTimer = 7f;

        // Before appending, the oldest line is removed: everything up to and including the first
        // newline. For example, "\nA\nB" becomes "A\nB" and then "A\nB\nC", so the line count
        // holds once the box has filled. Text with no newline is kept whole.
        string got_txt = NewChatText.text;

        for (int i = 0; i < got_txt.Length; i++)
        {
            if (got_txt[i] == '\n')
            {
                got_txt = got_txt.Remove(0, i + 1);
                NewChatText.text = got_txt;
                break;
            }
        }

        // The phrase text is read on the receiving client from the first child of the chosen
        // UI_chat_list entry.
        got_txt = NEW_UI_aditional.singletne.UI_chat_list.transform.GetChild(say).GetChild(0).GetComponent<Text>().text;

        NewChatText.text += "\n" + sayString + got_txt;
        
        NewChatText.gameObject.SetActive(true);
        NewChatBG.SetActive(true);
    }

    [PunRPC]
    void NewChat(string say)
    {
        // Runs locally from NewSay and remotely as an RPC. It trims the oldest line the same way
        // Chat does, and typed messages get 5 s against 7 s for preset phrases.
        ChatHideTimer = 5f;

        string got_txt = NewChatText.text;

        for (int i = 0; i < got_txt.Length; i++)
        {
            if (got_txt[i] == '\n')
            {
                got_txt = got_txt.Remove(0, i + 1);
                NewChatText.text = got_txt;
                break;
            }
        }               

        NewChatText.text += "\n" + say;       
        NewChatText.gameObject.SetActive(true);
        NewChatBG.SetActive(true);
    }


    [PunRPC]
    void Collosus(Vector3 coord, int cntAttack)
    {
        if (!NewGlobalMap.MapShowed)
        {
            // 2500 is the squared distance, so the radius is 50 units. The position from the
            // message is used directly, with no map scaling.
            if ((T_Core.MyShip.transform.position - coord).sqrMagnitude < 2500f)
            {
                // AttackCount is set one below the sent count, and the timer is 15 s. For example,
                // cntAttack 3 leaves AttackCount at 2.
                ColossusAttack.AttackCount = cntAttack - 1;
                ColossusAttack.collosus_attack_timer = 15f;
                SynchromizeIT_collosus.PutCollosus(coord);
            }
        }
    }

    public static void ShootRPC_call_Left(int UniqueID_from, int UniqueID_to, int CanonTovarIndx, int ZoneTeleg, float Precission, int countZalp)
    {
        // Replays a volley from the left side on others through ShootL. ShootRPC_call_Right does
        // the same for the right side through ShootR.
        if (PhotonNetwork.inRoom)
            photonView.RPC("ShootL", PhotonTargets.Others, UniqueID_from, UniqueID_to, CanonTovarIndx, ZoneTeleg, Precission, countZalp);
    }

    public static void ShootRPC_call_Right(int UniqueID_from, int UniqueID_to, int CanonTovarIndx, int ZoneTeleg, float Precission, int countZalp)
    {
        if (PhotonNetwork.inRoom)
            photonView.RPC("ShootR", PhotonTargets.Others, UniqueID_from, UniqueID_to, CanonTovarIndx, ZoneTeleg, Precission, countZalp);
    }


    [PunRPC]
    void ShootL(int UniqueID_from, int UniqueID_to, int CanonTovarIndx, int TargZone, float Precission, int ZalpCount)
    {
        // Shooter and target are found in one pass over ShipsArray, stopping once both are known.
        // If one ship holds both ids, it is taken only as the shooter, the target stays null and
        // nothing fires.
        Ship Shp_from = null, Shp_to = null;
        for (int i = 0; i < Ship.ShipsArray.Length; i++)
        {
            Ship sp = Ship.ShipsArray[i].GetComponent<Ship>();
            if (sp.UniqueID == UniqueID_from)
            {
                Shp_from = sp;
                if (Shp_to != null) break;
            }
            else
                if (sp.UniqueID == UniqueID_to)
            {
                Shp_to = sp;
                if (Shp_from != null) break;
            }
        }

        // The cannon index must point inside ConfigPanel's TowarsList. Any failed check drops the
        // volley without effect.
        if ((Shp_from != null) && (Shp_to != null) && (CanonTovarIndx >= 0) && (CanonTovarIndx < ConfigPanel.Singleton.TowarsList.childCount))
        {
            Tovar CurTovar = ConfigPanel.Singleton.TowarsList.GetChild(CanonTovarIndx).GetComponent<Tovar>();
            // The telegraph target and zone are set before CTRL_Shoot, so the shot is aimed at the
            // sent target and zone.
            Shp_from.Telegraph_LEFT.MyTargets[0] = Shp_to;
            Shp_from.Telegraph_LEFT.MyTargZone[0] = TargZone;

            Shp_from.CTRL_Shoot(CurTovar, true, false, 1f, false, Precission, ZalpCount);
            Shp_from.Telegraph_LEFT.SetVisible(false);
            // After firing, the left telegraph is hidden and given a 7 s cooldown.
            Shp_from.telegrCulldownL = 7f;
        }
    }


    [PunRPC]
    void ShootR(int UniqueID_from, int UniqueID_to, int CanonTovarIndx, int TargZone, float Precission, int ZalpCount)
    {
        // Mirror of ShootL for the right side, using Telegraph_RIGHT and telegrCulldownR.
        Ship Shp_from = null, Shp_to = null;
        for (int i = 0; i < Ship.ShipsArray.Length; i++)
        {
            Ship sp = Ship.ShipsArray[i].GetComponent<Ship>();
            if (sp.UniqueID == UniqueID_from)
            {
                Shp_from = sp;
                if (Shp_to != null) break;
            }
            else
            if (sp.UniqueID == UniqueID_to)
            {
                Shp_to = sp;
                if (Shp_from != null) break;
            }
        }

        if ((Shp_from != null) && (Shp_to != null) && (CanonTovarIndx >= 0) && (CanonTovarIndx < ConfigPanel.Singleton.TowarsList.childCount))
        {
            Tovar CurTovar = ConfigPanel.Singleton.TowarsList.GetChild(CanonTovarIndx).GetComponent<Tovar>();
            Shp_from.Telegraph_RIGHT.MyTargets[0] = Shp_to;
            Shp_from.Telegraph_RIGHT.MyTargZone[0] = TargZone;
            Shp_from.CTRL_Shoot(CurTovar, false, true, 1f, false, Precission, ZalpCount);
            Shp_from.Telegraph_RIGHT.SetVisible(false);
            Shp_from.telegrCulldownR = 7f;
        }
    }
        

    [PunRPC]
    void ShpHPcrd(int UniqueID, bool IsUnderAbordage, int UnderAbordID,
        Vector3 coord, float Rotation,
        bool ON_MAP, int mapindex, int HP1, int HP2, int HP3, float speedT, int ArtefIndex1, int ArtefIndex2, int ArtefIndex3, int ArtefIndex4, 
        bool IsMe)
    {
        /// ON SAME MAP
        if ((IsMe) && (mapindex == NewGlobalMap.CurrentMapNumber))
        {
            // This part runs only for a player's own ship on the same map. The matching map marker
            // interpolates over 0.5 s from its current position and rotation toward coord divided
            // by SCALE_COORD.
            for (int st = 0; st < Ship.MapShipsArray.Length; st++)
            {
                MapShip epOt = Ship.MapShipsArray[st].GetComponent<MapShip>();
                if (epOt.UniquieID == UniqueID)
                {
                    epOt.OwnerOnMap = ON_MAP;
                    epOt.OSM_PrevMustBeHere = epOt.transform.position;
                    epOt.OSM_MustBeHere = coord / NewGlobalMap.SCALE_COORD;
                    epOt.OSM_SyncTime = 0.5f;

                    epOt.OSM_PrevMustBeRotation = epOt.transform.localRotation.eulerAngles.z;
                    // The marker angle is -Rotation + 180, which undoes the sender's map-rotation
                    // encoding.
                    epOt.OSM_MustBeRotation = -Rotation + 180f;
                    break;
                }
            }
        }

        /// ON 3D VIEW
        if (!ON_MAP)
        {
            // The 3D part runs only when the sender is not on the map. It stops at the first ship
            // with the id, and a missing ship is left for Shp to spawn.
            for (int i = 0; i < Ship.ShipsArray.Length; i++)
            {
                Ship kuda = Ship.ShipsArray[i].GetComponent<Ship>();

                if (kuda.UniqueID == UniqueID)
                {
                    bool AvailOnScene = true;
                    float zn = H_math.FindDistance2D_opt(new Vector2(T_Core.MyShip.transform.position.x, T_Core.MyShip.transform.position.z), new Vector2(coord.x,coord.z));
                    // A ship is off-scene when it is more than 1650 units from the local ship in
                    // the XZ plane. Shp spawns only within 1600, so a ship is removed only past
                    // 1650 and spawned again only once back within 1600.
                    AvailOnScene = (zn > 1650f)?false:true;

                    // A tower takes an update only when the sent case HP is at or below its local
                    // case HP, so remote updates can lower a tower's HP but never raise it.
                    if (!kuda.IsTower || (kuda.IsTower && (HP1 <= kuda.case_HP.Get())))  ////  Update tower HP after MyTowers change HP
                    {

                        if ((mapindex == NewGlobalMap.CurrentMapNumber) && AvailOnScene)
                        {
                            // Sets the movement target and rotation for the next 0.5 s instead of
                            // moving the transform directly.
                            kuda.SyncTime = 0.5f;
                            kuda.MustBeHere = coord;
                            kuda.MustBeRotation = Rotation;


                            if (IsUnderAbordage)
                            {
                                // A reported boarding not yet linked here links both ships to each
                                // other and hides all four boarding areas, provided the opponent
                                // is found and neither ship is defeated.
                                if (kuda.UnderAbordage == null)
                                {
                                    for (int j = 0; j < Ship.ShipsArray.Length; j++)
                                    {
                                        Ship sp = Ship.ShipsArray[j].GetComponent<Ship>();
                                        if ((sp.UniqueID == UnderAbordID) && !sp.DEFEATED && !kuda.DEFEATED)
                                        {
                                            // If the opponent is the local ship and it was not
                                            // boarding yet, both ships also switch to view 2.
                                            if ((sp == T_Core.MyShip) && (T_Core.MyShip.UnderAbordage == null))
                                            {
                                                kuda.UnderAbordage = sp;
                                                sp.UnderAbordage = kuda;
                                                T_Core.MyShip.SetShipView(2);
                                                kuda.SetShipView(2);
                                            }


                                            kuda.UnderAbordage = sp;
                                            sp.UnderAbordage = kuda;

                                            kuda.BoardingArea1.SetActive(false);
                                            kuda.BoardingArea2.SetActive(false);
                                            sp.BoardingArea1.SetActive(false);
                                            sp.BoardingArea2.SetActive(false);
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A report without boarding clears only this ship's link, not the
                                // opponent's link back.
                                kuda.UnderAbordage = null;
                            }

                            kuda.Ship_TargetSpeed = speedT;
                            kuda.case_HP.Set(HP1);
                            kuda.parus_HP.Set(HP2);
                            kuda.team_HP.Set(HP3);

                            if ((kuda.BoardingArea1 != null) && (kuda.BoardingArea2 != null))
                            {
                                if (kuda.BoardingArea1.activeSelf || kuda.BoardingArea2.activeSelf)
                                {
                                    // Boarding areas are hidden once sail HP reaches 15% of its
                                    // maximum. For example, with a maximum of 200, they hide at
                                    // sail HP 30 or more.
                                    if (kuda.parus_HP.Get() >= kuda.Max_HP_parus.Get() * 0.15f)
                                    {
                                        kuda.BoardingArea1.SetActive(false);
                                        kuda.BoardingArea2.SetActive(false);
                                    }
                                }
                            }

                            kuda.ArtefactOnBoard[0] = ArtefIndex1;
                            kuda.ArtefactOnBoard[1] = ArtefIndex2;
                            kuda.ArtefactOnBoard[2] = ArtefIndex3;
                            kuda.ArtefactOnBoard[3] = ArtefIndex4;
                            // The artefact slots are filled before ResetMyArtefacts runs, and HP
                            // before the DamageShip call.
                            kuda.ResetMyArtefacts();
                            kuda.DamageShip(0, 0, 0, 0, true, false);
                        }
                        else
                        {
                            // A ship on another map or out of range is destroyed, except towers,
                            // which stay.
                            if (!kuda.IsTower)
                            {
                                Debug.Log("call destruction");
                                Destroy(kuda.gameObject);
                            }
                        }
                    }
                    break;
                }
            }
        }
    }


    [PunRPC]
    void Rain(bool setter)
    {
        // Runs only when the state changes. Turning rain on lowers WEA_PrecissinOffset by 0.15,
        // sets WEA_FireTime to 3 and raises FogPowerTarg by 0.015. Turning it off only flips the
        // flag and the emitter and leaves those values unchanged.
        if (Events.RAIN != setter)
        {
            Events.RAIN = setter;

            if (setter)WeatherController.WEA_PrecissinOffset -= 0.15f;
            if (setter)WeatherController.WEA_FireTime = 3f;
            if (setter)Events.FogPowerTarg += 0.015f;

            // When the current camera has a child, its first child is taken as the rain particle
            // system, and emission follows the flag.
            if (H_camera.CurCamera.transform.childCount != 0)
            {
                H_camera.CurCamera.transform.GetChild(0).GetComponent<ParticleSystem>().enableEmission = setter;
            }
        }
    }


    [PunRPC]
    void Artef_USE(int WhoUseID, int slotUse, float power, int OctTargID, int LotTargID, int flameTargID)
    {
        Ship WhoUse = null, Targ1 = null, Targ2 = null, Targ3 = null;
        // All four ids are resolved in one pass, each keeping its first match. A target id of
        // 50777 never matches, so that target stays null.
        for (int i = 0; i < Ship.ShipsArray.Length; i++)
        {
            Ship kuda = Ship.ShipsArray[i].GetComponent<Ship>();
            if (WhoUse == null)if (kuda.UniqueID == WhoUseID)WhoUse = kuda;
            if (Targ1 == null)if (kuda.UniqueID == OctTargID)if (OctTargID != 50777)Targ1 = kuda;
            if (Targ2 == null)if (kuda.UniqueID == LotTargID)if (LotTargID != 50777)Targ2 = kuda;
            if (Targ3 == null)if (kuda.UniqueID == flameTargID)if (flameTargID != 50777)Targ3 = kuda;
        }

        // If the user id matches no local ship, the message is ignored.
        if (WhoUse != null)
        {
           WhoUse.RunArtefact(slotUse, power, Targ1, Targ2, Targ3, false, false);
        }
    }

    [PunRPC]
    void ShpHPfromClient(int UniqueID, int HPmx_c, int HPmx_t, bool defeated)
    {
        for (int i = 0; i < Ship.ShipsArray.Length; i++)
        {
            // The local ship is skipped, so remote reports never overwrite its own HP or defeated
            // state. Only the first match is updated.
            if (Ship.ShipsArray[i] != T_Core.MyShip.gameObject)
            {
                Ship kuda = Ship.ShipsArray[i].GetComponent<Ship>();
                if (kuda.UniqueID == UniqueID)
                {
                    kuda.case_HP.Set(HPmx_c);
                    kuda.team_HP.Set(HPmx_t);
                    kuda.DEFEATED = defeated;
                    break;
                }
            }
        }
    }

    public void AbordLoser(int UniqueID)
    {
        // Others run ABrdLOSER, where only the client owning the ship with this id acts.
        photonView.RPC("ABrdLOSER", PhotonTargets.Others, UniqueID);
    }

    [PunRPC]
    void ABrdLOSER(int UniqueID)
    {
        // Acts only if the id is the local ship and it is boarding. It then kills every living
        // crew member in the slots below HalfCrew.
        if ((T_Core.MyShip.UnderAbordage != null) && (T_Core.MyShip.UniqueID == UniqueID))
        {
            for (int i = 0; i < T_Core.MyShip.BoardingMAIN.HalfCrew; i++)
            {
                if (T_Core.MyShip.BoardingMAIN._CrewAsCrew[i].HPmul20 > 0)
                {
                    T_Core.MyShip.BoardingMAIN._CrewAsCrew[i].HPmul20 = 0;
                    T_Core.MyShip.BoardingMAIN._CrewAsCrew[i].Death();
                }
            }
        }
    }

    [PunRPC]
    void ABrd(int UniqueID, int creNum, int hp, bool Priored, float shld, float reload)
    {
        // Applies crew data that the other client sent about its side to the local UnderAbordage
        // crew. A slot number outside the crew array drops the message.
        if ((T_Core.MyShip.UnderAbordage != null) && (T_Core.MyShip.UniqueID == UniqueID))
        {
            if (creNum < 0 || creNum >= T_Core.MyShip.UnderAbordage.BoardingMAIN._CrewAsCrew.Length)
            {
                return;
            }

            // HP only goes down. It changes when the new value is lower, the member is alive and
            // FlyTimer is 0, and reaching 0 or below calls Death. For example, local 60 and
            // received 40 gives 40, while a received 80 is ignored.
            if ((T_Core.MyShip.UnderAbordage.BoardingMAIN._CrewAsCrew[creNum].HPmul20 > hp) && (T_Core.MyShip.UnderAbordage.BoardingMAIN._CrewAsCrew[creNum].FlyTimer == 0f) && (T_Core.MyShip.UnderAbordage.BoardingMAIN._CrewAsCrew[creNum].HPmul20 > 0))
            {
                T_Core.MyShip.UnderAbordage.BoardingMAIN._CrewAsCrew[creNum].HPmul20 = hp;
                T_Core.MyShip.UnderAbordage.BoardingMAIN._CrewAsCrew[creNum].RefreshHP();

                if (hp <= 0)
                {
                    T_Core.MyShip.UnderAbordage.BoardingMAIN._CrewAsCrew[creNum].Death();
                }
            }

            // Slots at HalfCrew and above take the priority flag. Lower slots take shield and
            // reload times, but only while those are already non-zero locally, so a received value
            // never starts a shield or reload that isn't running here.
            if(creNum >= T_Core.MyShip.UnderAbordage.BoardingMAIN.HalfCrew)
            {
                T_Core.MyShip.UnderAbordage.BoardingMAIN._CrewAsCrew[creNum].ImPriored = Priored;               
            }
            else
            {
                /// WORK AS RESOURCE
                if (T_Core.MyShip.UnderAbordage.BoardingMAIN._CrewAsCrew[creNum].InShield != 0f)
                {
                    T_Core.MyShip.UnderAbordage.BoardingMAIN._CrewAsCrew[creNum].InShield = shld;
                }

                if (T_Core.MyShip.UnderAbordage.BoardingMAIN._CrewAsCrew[creNum].ReloadTimer != 0f)
                {
                    T_Core.MyShip.UnderAbordage.BoardingMAIN._CrewAsCrew[creNum].ReloadTimer = reload;
                }
            }
        }
    }

    [PunRPC]
    void ABrdEnem(int UniqueID, int creNum, int hp, bool Priored)
    {
        // Counterpart of ABrd for the local ship's own crew as the opponent's client sees it. The
        // same HP-only-down rule applies, and priority is copied for slots below HalfCrew.
        if ((T_Core.MyShip.UnderAbordage != null) && (T_Core.MyShip.UnderAbordage.UniqueID == UniqueID))
        {
            if (creNum < 0 || creNum >= T_Core.MyShip.BoardingMAIN._CrewAsCrew.Length)
            {
                return;
            }

            if ((T_Core.MyShip.BoardingMAIN._CrewAsCrew[creNum].HPmul20 > hp) && (T_Core.MyShip.BoardingMAIN._CrewAsCrew[creNum].FlyTimer == 0f) && (T_Core.MyShip.BoardingMAIN._CrewAsCrew[creNum].HPmul20 > 0))
            {
                T_Core.MyShip.BoardingMAIN._CrewAsCrew[creNum].HPmul20 = hp;
                T_Core.MyShip.BoardingMAIN._CrewAsCrew[creNum].RefreshHP();

                if (hp <= 0)
                {
                    T_Core.MyShip.BoardingMAIN._CrewAsCrew[creNum].Death();
                }
            }

            if (creNum < T_Core.MyShip.BoardingMAIN.HalfCrew)
            {
                T_Core.MyShip.BoardingMAIN._CrewAsCrew[creNum].ImPriored = Priored;
            }           
        }
    }

    [PunRPC]
    void ABrdFly(int UniqueID)
    {
        // Only the client owning the ship with this id reacts, by calling FlyHere(false) on its
        // boarding view.
        if (T_Core.MyShip.UniqueID == UniqueID)
        {
            T_Core.MyShip.BoardingMAIN.FlyHere(false);
        }
    }


    [PunRPC]
    void Shp(int LinkParam, int UniqueID, Vector3 coord, float rot,
        bool ONMAP, int MapIndex,
        float Poison, bool FireShip, float Blindness,
        bool Surrender, int FlagIndex, int FracIndex, int HerbIndex,
        int CaseColor, int HPmx_c, int HPmx_p, int HPmx_t,
        int dCase, int dPars, int dTeam,
        int DecoInx_Aura, int DecoInx_Bort,
        int DecoInx_Nose, int DecoInx_Path,
        int DecoInx_Watr, string NaME,
        bool AllayToAll
        )
    {
        /// ENEMY INDEX 100
        int SAVE_FracIndex = FracIndex;

        // Values under 500 are brought down by up to three subtractions of 100, then raised by 100
        // again when the sender is an enemy. For example, 203 becomes 103 and then 3. If the local
        // ship is not on layer 11, its fraction is not 3 and the sender is not allied to all, the
        // result is 103, unless a named sender arrives while MUL_ALL_ALLAY is on. Exactly 200
        // stops at 100, and 500 or more passes through.
        if (FracIndex < 500)
        {
            if (FracIndex > 100) FracIndex -= 100;
            if (FracIndex > 100) FracIndex -= 100;
            if (FracIndex > 100) FracIndex -= 100;            

            if (T_Core.MyShip.gameObject.layer != 11 && FracIndex != T_Core.MyShip.FracIndex && !AllayToAll)
            {
                if (NaME.Length > 1 && MUL_ALL_ALLAY)
                {

                }
                else
                {
                    FracIndex += 100;
                }
            }
        }

        // New names fill slot 2, then slot 3. Further names are ignored until the connect and
        // disconnect callbacks clear both slots.
        if ((NaME.Length > 1) && (player2_name.text != NaME) && (player3_name.text != NaME))
        {
            if (player2_name.text == "-")
            {
                player2_name.text = NaME;
            }
            else
            if (player3_name.text == "-")
            {
                player3_name.text = NaME;
            }
        }


        // Map markers are kept only for named senders on the current map. An existing marker gets
        // its fraction, flags and on-map state, and a missing one is created below.
        if ((NaME.Length > 1) && (MapIndex == NewGlobalMap.CurrentMapNumber))
        {
            bool FindMyShip = false;

            for (int i = 0; i < Ship.MapShipsArray.Length; i++)
            {
                if (T_Core.MyShip.UniqueID != UniqueID)
                {
                    MapShip kuda = Ship.MapShipsArray[i].GetComponent<MapShip>();
                    if (kuda.UniquieID == UniqueID)
                    {
                        FindMyShip = true;
                        kuda.Fraction = FracIndex;
                        kuda.transform.GetChild(0).GetChild(3).GetComponent<H_Flag>().SetFlag(SAVE_FracIndex);
                        kuda.transform.GetChild(0).GetChild(4).GetComponent<H_Flag>().SetFlag(SAVE_FracIndex);
                        kuda.OwnerOnMap = ONMAP;
                        break;
                    }
                }
            }


            if (!FindMyShip)
            {
                if (MapIndex == NewGlobalMap.CurrentMapNumber)
                {
                    // A new marker is placed at coord divided by SCALE_COORD, parented beside the
                    // local ship's map point, and appended by growing MapShipsArray by one.
                    // WasFraction is set one below Fraction.
                    GameObject kuda = Instantiate(OtherShipOnMap_Prefab, coord / NewGlobalMap.SCALE_COORD, H_math.ZeroAngle) as GameObject;
                    kuda.transform.parent = NewGlobalMap.singletone.ShipPoint.parent;
                    kuda.transform.localRotation = H_math.ZeroAngle;

                    int NewArrayLength = Ship.MapShipsArray.Length + 1;
                    System.Array.Resize(ref Ship.MapShipsArray, NewArrayLength);
                    Ship.MapShipsArray[NewArrayLength - 1] = kuda;
                    MapShip OnMapPart = kuda.GetComponent<MapShip>();
                    OnMapPart.UniquieID = UniqueID;
                    OnMapPart.Fraction = FracIndex;
                    OnMapPart.OwnerOnMap = ONMAP;
                    OnMapPart.WasFraction = FracIndex - 1;
                    OnMapPart.transform.GetChild(0).GetChild(3).GetComponent<H_Flag>().SetFlag(SAVE_FracIndex);
                    OnMapPart.transform.GetChild(0).GetChild(4).GetComponent<H_Flag>().SetFlag(SAVE_FracIndex);
                }
            }
        }


        /// ON 3D VIEW
        if (!ONMAP)
        {
            /// FIND Ship
            bool IS_found = false;
            // The 3D part is skipped while the sender is on the map, since the else branch below
            // removes its ship instead. The local ship is never matched.
            for (int i = 0; i < Ship.ShipsArray.Length; i++)
            {
                if (Ship.ShipsArray[i] != T_Core.MyShip.gameObject)
                {
                    Ship kuda = Ship.ShipsArray[i].GetComponent<Ship>();

                    if (kuda.UniqueID == UniqueID)
                    {
                        IS_found = true;

                        // A found ship on the current map takes every status, stat, flag and
                        // decoration value. On another map it is destroyed.
                        if (MapIndex == NewGlobalMap.CurrentMapNumber)
                        {
                            kuda.ESC_SURREND = Surrender;
                            kuda.PoisonTimer = Poison;
                            kuda.FireOnShip = FireShip;
                            kuda.BlindTimer = Blindness;
                            kuda.Max_HP_case.Set(HPmx_c);
                            kuda.Max_HP_parus.Set(HPmx_p);
                            kuda.Max_HP_team.Set(HPmx_t);
                            kuda.DefenceCase = dCase;
                            kuda.DefenceParus = dPars;
                            kuda.DefenceTeam = dTeam;
                            kuda.SetFlag(FlagIndex, false);

                            int kuda_FracIndex = kuda.FracIndex;
                            // The marker is rebuilt only when the fraction changes. The old one is
                            // destroyed and a new copy of T_Core.MySelf.Marker is attached.
                            // Fractions under 100 get recoloured images, and others hide child 6.
                            if (kuda_FracIndex != FracIndex)
                            {
                                if (kuda.MyMarker != null) Destroy(kuda.MyMarker);
                                GameObject Marker = Instantiate(T_Core.MySelf.Marker) as GameObject;
                                kuda.MyMarker = Marker;
                                kuda.MyMarker.transform.SetParent(kuda.transform);
                                kuda.MyMarker.transform.localPosition = Vector3.zero;                                

                                if (FracIndex < 100)
                                {
                                    kuda.MyMarker.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>().color = new Color32(85, 208, 255, 155);
                                    kuda.MyMarker.transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<Image>().color = new Color32(13, 88, 176, 144);
                                    kuda.MyMarker.transform.GetChild(3).GetChild(0).GetChild(0).GetComponent<Image>().color = new Color32(68, 177, 255, 152);
                                }
                                else
                                {
                                    kuda.MyMarker.transform.GetChild(6).gameObject.SetActive(false);
                                }

                                if (kuda.MyMarker.transform.GetChild(8).GetComponent<Text>() != null)
                                {
                                    kuda.MyMarkerLabel = kuda.MyMarker.transform.GetChild(8).GetComponent<Text>();
                                }

                                kuda.SetFlag(FracIndex, true);
                            }

                            kuda.SetHerb(HerbIndex);
                            kuda.SetCaseColor(CaseColor);
                            kuda.SetDecor_Aura(DecoInx_Aura);
                            kuda.SetDecor_Bort(DecoInx_Bort);
                            kuda.SetDecor_Nose(DecoInx_Nose);
                            kuda.SetDecor_Patch(DecoInx_Path);
                            kuda.SetDecor_Water(DecoInx_Watr);
                            kuda.MultiplayerName = NaME;
                            // A name longer than one character labels the marker and turns is_AI
                            // off, so this client no longer sends the ship in its own AI
                            // broadcasts.
                            if ((NaME.Length > 1) && (kuda.MyMarker != null))
                            {
                                kuda.MyMarkerLabel.gameObject.SetActive(true);
                                kuda.MyMarkerLabel.text = NaME;
                                kuda.is_AI = false;
                            }
                        }
                        else
                        {
                            Debug.Log("call destruction");
                            Destroy(kuda.gameObject);
                        }
                        break;
                    }
                }
            }



            // Distance is checked only for ships not found locally. The spawn limit of 1600 sits
            // below the 1650 removal limit in ShpHPcrd.
            bool AvailOnScene = true;
            if (!IS_found)
            {
                float zn = H_math.FindDistance2D_opt(new Vector2(T_Core.MyShip.transform.position.x, T_Core.MyShip.transform.position.z), new Vector2(coord.x, coord.z));
                AvailOnScene = (zn > 1600f) ? false : true;
            }

            if (AvailOnScene && !IS_found)
            {
                if (MapIndex == NewGlobalMap.CurrentMapNumber)
                {
                    /// DYNAMIC TO SCENE SPAWN
                    ShipParams MyPararazitSP = null;
                    // LinkParam picks the spawn source. A value of 0 or more goes to
                    // InitShipAsPlayer as it is, while -n picks child n-1 of
                    // ShipListLoader.SingletoneEnemy, so -1 gives child 0. A negative value out of
                    // range ends the handler, after the name and marker updates above have already
                    // run.
                    if (LinkParam >= 0)
                    {
                        MyPararazitSP = null;
                    }
                    else if ((-LinkParam) - 1 >= 0 && (-LinkParam) - 1 < ShipListLoader.SingletoneEnemy.transform.childCount)
                    {
                        MyPararazitSP = ShipListLoader.SingletoneEnemy.transform.GetChild((-LinkParam) - 1).GetComponent<ShipParams>();
                    }
                    else
                    {
                        return;
                    }

                    // Ships with these monster ids are not spawned. Instead, any inactive
                    // ReqToKill ship of a MicroEvent with the same UniqueID is activated at the
                    // sent position and yaw, and the ship list is recalculated.
                    if (MyPararazitSP != null &&
                        (MyPararazitSP.ID == "SYS_kraken" || MyPararazitSP.ID == "SYS_kraken_small" ||
                        MyPararazitSP.ID == "SYS_unicorn" ||
                        MyPararazitSP.ID == "SYS_crab" || MyPararazitSP.ID == "SYS_crab_small")
                        )
                    {
                        /// EVENT CHECK !
                        foreach (MicroEvent me in FindObjectsOfType(typeof(MicroEvent)))
                        {
                            for (int i = 0; i < me.ReqToKill.Length; i++)
                            {
                                if (me.ReqToKill[i] != null)
                                    if (me.ReqToKill[i].UniqueID == UniqueID)
                                        if (!me.ReqToKill[i].gameObject.activeSelf)
                                        {
                                            me.ReqToKill[i].gameObject.SetActive(true);
                                            me.ReqToKill[i].transform.position = coord;
                                            Vector3 sak = me.ReqToKill[i].transform.rotation.eulerAngles;
                                            sak.y = rot;
                                            me.ReqToKill[i].transform.rotation = Quaternion.Euler(sak);
                                            Ship.RecalcShipList();
                                        }
                            }
                        }
                    }
                    else
                    {
                        if (MyPararazitSP == null)
                        {
                            T_Core.MySelf.InitShipAsPlayer(LinkParam, UniqueID, FracIndex, -1, coord.x, coord.z, rot, false, false, 0.4f, false, null);
                        }
                        else
                        {
                            T_Core.MySelf.InitShipAsPlayer(MyPararazitSP, UniqueID, FracIndex, coord.x, coord.z, rot, false, false, 0.4f, false, false, null);
                        }

                        // The new ship is read from T_Core.LastSpounedShip right after the
                        // InitShipAsPlayer call and receives the same status, flag and decoration
                        // values as the update path.
                        Ship sp = T_Core.LastSpounedShip;
                        sp.ESC_SURREND = Surrender;
                        sp.PoisonTimer = Poison;
                        sp.FireOnShip = FireShip;
                        sp.BlindTimer = Blindness;
                        sp.MustBeHere = coord;
                        sp.SetFlag(FlagIndex, false);
                        sp.SetFlag(FracIndex, true);
                        sp.SetHerb(HerbIndex);
                        sp.DefenceCase = dCase;
                        sp.DefenceParus = dPars;
                        sp.DefenceTeam = dTeam;                        
                        sp.SetCaseColor(CaseColor);
                        sp.SetDecor_Aura(DecoInx_Aura);
                        sp.SetDecor_Bort(DecoInx_Bort);
                        sp.SetDecor_Nose(DecoInx_Nose);
                        sp.SetDecor_Patch(DecoInx_Path);
                        sp.SetDecor_Water(DecoInx_Watr);
                        sp.MultiplayerName = NaME;
                        // As in the update path, a player name labels the marker and clears is_AI,
                        // so the spawned ship stays out of this client's AI broadcasts.
                        if ((NaME.Length > 1) && (sp.MyMarker != null))
                        {
                            sp.MyMarkerLabel.gameObject.SetActive(true);
                            sp.MyMarkerLabel.text = NaME;
                            sp.is_AI = false;
                        }                            
                    }
                }


            }
        }
        else   /// ON GLOBAL MAP - FREE MONSTER AS PLAYER
        {
            // While the sender is on the global map, every local ship with its id is destroyed,
            // not only the first.
            for (int i = 0; i < Ship.ShipsArray.Length; i++)
            {
                if (Ship.ShipsArray[i] != T_Core.MyShip.gameObject)
                {
                    Ship kuda = Ship.ShipsArray[i].GetComponent<Ship>();

                    if (kuda.UniqueID == UniqueID)
                    {
                        Debug.Log("call destruction" + kuda.gameObject.name);
                        Destroy(kuda.gameObject);
                    }
                }
            }                            
        }
    }
    #endregion

}
