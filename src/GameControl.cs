/*
 * Turns mouse, keyboard and up to four gamepads into per-slot actions that drive the menus and the
 * battlefield through Game1 and Data. Each of four player slots holds a control code in _Control:
 * 0 for no device, 1 for the mouse, and 10 to 13 for gamepad 0 to 3. Most button queries go
 * through check(player, ...), which picks the device from that code. checkControl must run once
 * per frame: it snapshots every device, sends each slot to the welcome, menu, multiplayer or
 * in-game handler, then stores the snapshot as the old state so the next frame can spot fresh
 * presses. Handlers change pages, pause and selection state in Menu and Data, and some rewrite
 * _Control to hand one slot's device to another slot.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Diplomatie
{
    /// <summary>
    /// Every device has a pair of states, one for this frame and one for the previous frame. Every
    /// edge test compares the two, so they must be updated only through setNewState and
    /// setOldState.
    /// </summary>
    class GameControl
    {
        Game1 G;
        Data D;
        public PlayerIndex[] _Player;        // Les manettes pour chaque joueur
        public GamePadState[] _PadOld;       // Etat des manettes 1 lap
        public GamePadState[] _PadNew;       // Etat des manettes actuel
        public MouseState _MouseOld;          // Etat de la souris  1 lap
        public MouseState _MouseNew;          // Etat de la souris  actuel
        public KeyboardState _KeyOld;         // Etat du clavier 1 lap
        public KeyboardState _KeyNew;          // Etat du clavier actuel

        /// <summary>
        /// Control code per slot: 0 means inactive, 1 means mouse and keyboard, and 10..13 means
        /// gamepad index plus 10. isPlaying, check and getMousePos all decode this value, so a new
        /// device kind needs a code handled in each of them.
        /// </summary>
        int[] _Control;
        /// <summary>
        /// Virtual pointer for each gamepad. It is indexed by pad number (code minus 10), not by
        /// slot, so it follows a pad when the pad's code moves to another slot. moveCursor keeps it
        /// inside 0..800 by 0..600.
        /// </summary>
        Point[] _CursorPos;

        public GameControl(Game1 G, Data D)
        {
            this.G = G;
            this.D = D;
            // Old and new states are both taken at construction, so a button already held when
            // this object is built does not count as a fresh press on the first frame.
            _MouseOld = Mouse.GetState();
            _MouseNew = Mouse.GetState();
            _KeyOld = Keyboard.GetState();
            _KeyNew = Keyboard.GetState();
            _Player = new PlayerIndex[4] { PlayerIndex.One, PlayerIndex.Two, PlayerIndex.Three, PlayerIndex.Four };
            _Control = new int[4];
            _CursorPos = new Point[4];
            _PadOld = new GamePadState[4];
            _PadNew = new GamePadState[4];
            for (int i = 0; i < 4; i++)
            {
                _PadOld[i] = GamePad.GetState(_Player[i]);
                _PadNew[i] = GamePad.GetState(_Player[i]);
                // Pad pointers start at the centre of the 800 by 600 space that moveCursor clamps
                // to.
                _CursorPos[i] = new Point(400, 300);
            }
            // The array made above is replaced here. On Xbox each slot starts on its own pad; on
            // Windows slot 0 takes the mouse and slots 1..3 take pads 0..2.
            if (G._XBOX)
            {
                _Control = new int[4] {10,11,12,13};
            }
            else
            {
                _Control = new int[4] { 1, 10, 11, 12 };
            }
        }
        // Methode de verification des controles
        // les controles agissent sur le serveur du jeu (a partir de Game1) par la gestion des menus et du champs de bataille
        internal void checkControl()
        {
            // Must come first, because every check below compares the new states with the previous
            // frame's states.
            setNewState();
            for (int i = 0; i < 4; i++)
            {
                // For active slots, cursor movement and the menu's checkButton run before the menu
                // or game handler, so those handlers see this frame's pointer position.
                if(isPlaying(i))
                {
                    moveCursor(i);// Deplacement du curseur
                    G.getMenu().checkButton(i);
                    if (G.inMenu) checkMenuPress(i);// Le joueur est dans le menu
                    else checkGamePress(i);// Le joueur est en game
                }
                // This test does not depend on isPlaying, so the welcome page also polls slots
                // whose code is 0. getController reads their pads directly, so such a slot can
                // still join.
                if (G.getMenu().getPage(i) == 0)
                {
                    moveCursor(i);
                    G.getMenu().checkButton(i);
                    checkWelcomePress(i);//Le joueur est pas connecté
                }
                else if (G.getMenu().getPage(i) == 6)
                {
                    G.getMenu().checkButton(i);
                    checkMultiPress(i);
                }
            }
            // Copying only after all slots are handled lets every slot see the same fresh press.
            // Copying earlier would make New equal Old, and no newAction test could fire.
            setOldState();
        }
        // Controle dans le menu multi
        private void checkMultiPress(int player)
        {
            // getController uses the device that the platform layout pairs with this slot, not
            // _Control, so an empty slot can claim its device here. For example, on Windows, A on
            // pad 1 gives slot 2 the code 11.
            int c = getController(player);
            if (c != 0) _Control[player] = c;
            // Back is read through the slot's current code. Mouse code 1 never matches, because
            // checkMouse only knows A, X and B, so only a pad slot can drop out here, on a fresh
            // press of its Back button.
            if (check(player, "Back", true, true) != 0) _Control[player] = 0;
        }
        // Controle page d'acceuil
        private void checkWelcomePress(int player)
        {
            Menu menu = G.getMenu();
            if (menu.getPage(player) == 0)
            {
                // A fresh A or Start (or a fresh left click for Windows slot 0) leaves the welcome
                // page. The button under this slot's pointer is passed to setLangage as the
                // language choice.
                if (getController(player) != 0)
                {
                    G.setLangage(menu.getBFly(player));
                    menu.setPage(1);
                    // activation de la sauvegarde
                    if(!G._XBOX) G.getSaveManager().charger();
                    else G.searchDevice();
                    //musique
                    D.getSoundManager().chooseMusic();
                    // After the press, the other slots are emptied. On Windows only slot 0 (the
                    // mouse) keeps its code, whichever slot pressed. On Xbox only the slot that
                    // pressed keeps its pad. The pressing slot keeps the code it already held;
                    // getController's result is not stored.
                    for (int i = 0; i < 4; i++)
                    {
                        if (!G._XBOX && i != 0) _Control[i] = 0;
                        else if (G._XBOX && i != player) _Control[i] = 0;
                    }

                }

            }
        }
        // Check d'un controle pour tout les joueurs
        public int check(string s, bool press, bool newAction)
        {
            // Returns the control code, not the slot index, of the first active slot in slot order
            // whose device matches, or 0 when none does. Once res is set, later slots are skipped.
            int res = 0;
            for (int p = 0; p < 4; p++)
            {
                if (isPlaying(p)&&res==0) res = check(p, s, press, newAction);
            }
            return res;
        }
        // Check d'un controle pour un joueur
        public int check(int player, string s, bool press, bool newAction)
        {
            // Code 1 consults only the mouse buttons. In this class the keyboard is read only
            // through direct checkKey calls.
            if (_Control[player] == 1)
            {
                if (checkMouse(s, press, newAction)) return _Control[player];
            }
            else
            {
                // Codes 10 to 13 select pad 0 to 3. Any other code, including 0, falls through to
                // return 0.
                if (_Control[player] == 10)
                {
                    if (checkPad(0,s, press, newAction)) return _Control[player];
                }
                if (_Control[player] == 11)
                {
                    if (checkPad(1,s, press, newAction)) return _Control[player];
                }
                if (_Control[player] == 12)
                {
                    if (checkPad(2,s, press, newAction)) return _Control[player];
                }
                if (_Control[player] == 13)
                {
                    if (checkPad(3,s, press, newAction)) return _Control[player];
                }
            }
            return 0;
        }
        // Position de la souris
        internal Point getMousePos(int player)
        {
            // The mouse position is divided by the display scale to land in the same 800 by 600
            // space the pad pointers use. With a scale of 1.5, a mouse at (1200, 900) gives (800,
            // 600). An empty slot gets the centre, (400, 300).
            int control = _Control[player];
            if (control == 1) return new Point((int)(_MouseNew.X/G.getScale()), (int)(_MouseNew.Y/G.getScale()));
            else if (control == 10) return _CursorPos[0];
            else if (control == 11) return _CursorPos[1];
            else if (control == 12) return _CursorPos[2];
            else if (control == 13) return _CursorPos[3];
            else return new Point(400, 300);
        }
        // deplacement du pointeur
        private void moveCursor(int i)
        {
            // Only pad slots have a virtual pointer. The mouse slot's position comes from the
            // mouse itself.
            if (_Control[i] >= 10)
            {
                int pad = _Control[i] - 10;

                // While a shoulder-button list is open (cursor menu not -1), the stick and D-pad
                // step that list in checkGameButton instead, and the pointer stays put.
                if (D.getCursorMenu(i) == -1)
                {
                    // Moves 6 units per frame for each held direction (a level test, since
                    // newAction is false). Opposite directions held together cancel out, and
                    // diagonals combine.
                    int dec = 6;
                    if (check(i, "Up", true, false) != 0)
                    {
                        _CursorPos[pad].Y -= dec;
                    }
                    if (check(i, "Down", true, false) != 0)
                    {
                        _CursorPos[pad].Y += dec;
                    }
                    if (check(i, "Left", true, false) != 0)
                    {
                        _CursorPos[pad].X -= dec;
                    }
                    if (check(i, "Right", true, false) != 0)
                    {
                        _CursorPos[pad].X += dec;
                    }
                    // Clamps to 0..800 and 0..600 inclusive. For example, X at 797 with Right held
                    // becomes 803 and is set back to 800. Reaching the edge lets setScreenParam
                    // see X above 792 and scroll.
                    if (_CursorPos[pad].X > 800) _CursorPos[pad].X = 800;
                    if (_CursorPos[pad].Y > 600) _CursorPos[pad].Y = 600;
                    if (_CursorPos[pad].X < 0) _CursorPos[pad].X = 0;
                    if (_CursorPos[pad].Y < 0) _CursorPos[pad].Y = 0;
                }
            }
        }
        // Recherche si un joueur appuie sur un controle
        private int getController(int player)
        {
            // Looks for a fresh A or Start on the device paired with this slot by platform.
            // Returns the code that slot would hold, or 0.
            string[] ss = { "A", "Start" };
            bool press = true;
            bool newAction = true;
            int res = 0;
            if (G._XBOX)
            {// XBOX
                // On Xbox slot n owns pad n, so a press on pad 2 gives code 12.
                bool b = checkPad(player, ss[0], press, newAction) || checkPad(player, ss[1], press, newAction);
                if (b) res = 10 + player;
            }
            else// WINDOWS
            {
                if (player == 0)// premier joueur souris
                {
                    // On Windows slot 0 joins with a fresh left click (A on the mouse). Start is
                    // asked only of pads, since checkMouse returns false for it.
                    bool b1 = checkMouse(ss[0], press, newAction);
                    if (b1) res = 1;
                }
                else// sinon pad
                {
                    bool b2 = checkPad(player - 1, ss[0], press, newAction) || checkPad(player - 1, ss[1], press, newAction);
                    // Slot n uses pad n-1, and 9+n equals 10+(n-1). For example, slot 3 pressing
                    // on pad 2 gets code 12, matching the constructor's Windows layout.
                    if (b2) res = 9+player;
                }
            }
            return res;
        }
        //Mettre a jour l'etat des controles
        private void setNewState()
        {
            // All four pads are read every frame, even for empty slots, because getController and
            // the right-stick panning read pads by index.
            _MouseNew = Mouse.GetState();            // Etat de la souris  actuel
            _KeyNew = Keyboard.GetState();           // Etat du clavier actuel
            for (int i = 0; i < 4; i++)
            {
                _PadNew[i] = GamePad.GetState(_Player[i]);       // Etat des manettes actuel   
            }
        }
        //Mettre a jour l'etat des controles
        private void setOldState()
        {
            _MouseOld = _MouseNew;          // Etat de la souris  1 lap
            _KeyOld = _KeyNew;    // Etat du clavier 1 lap
            for (int i = 0; i < 4; i++)
            {
                _PadOld[i] = _PadNew[i];       // Etat des manettes 1 lap
            }


        }
        #region PAD
        // Gestion des controles du pad
        internal bool checkPad(int player, string s, bool press, bool newAction)
        {
            // Here player is a pad index 0..3, not a slot. Returns true when the named control
            // passes the edge or level test in check. Unknown names return false.
            bool New, Old;
            bool res = false, res2 = false;
            if (s.CompareTo("Start") == 0)
            {
                New = (_PadNew[player].Buttons.Start == ButtonState.Pressed);
                Old = (_PadOld[player].Buttons.Start == ButtonState.Pressed);
                res = res || check(press, newAction, New, Old);
            }
            else if (s.CompareTo("Back") == 0)
            {
                New = (_PadNew[player].Buttons.Back == ButtonState.Pressed);
                Old = (_PadOld[player].Buttons.Back == ButtonState.Pressed);
                res = res || check(press, newAction, New, Old);
            }
            else if (s.CompareTo("Left") == 0)
            {
                // Directions accept either the D-pad (res) or the left stick (res2). Each source
                // is tested on its own, so with newAction a direction fires when either source
                // crosses into the pressed state.
                New = _PadNew[player].DPad.Left == ButtonState.Pressed;
                Old = _PadOld[player].DPad.Left == ButtonState.Pressed;
                res = res || check(press, newAction, New, Old);
                // Stick threshold is 0.2: an X of -0.35 counts as Left, while -0.1 does not. Up
                // uses positive Y and Down negative Y.
                New = _PadNew[player].ThumbSticks.Left.X <= -0.2f ;
                Old = _PadOld[player].ThumbSticks.Left.X <= -0.2f ;
                res2 = res2 || check(press, newAction, New, Old);
            }
            else if (s.CompareTo("Right") == 0)
            {
                New = _PadNew[player].DPad.Right == ButtonState.Pressed;
                Old = _PadOld[player].DPad.Right == ButtonState.Pressed;
                res = res || check(press, newAction, New, Old);
                New = _PadNew[player].ThumbSticks.Left.X >= 0.2f ;
                Old = _PadOld[player].ThumbSticks.Left.X >= 0.2f ;
                res2 = res2 || check(press, newAction, New, Old);
            }
            else if (s.CompareTo("Up") == 0)
            {
                New = _PadNew[player].DPad.Up == ButtonState.Pressed;
                Old = _PadOld[player].DPad.Up == ButtonState.Pressed;
                res = res || check(press, newAction, New, Old);
                New = _PadNew[player].ThumbSticks.Left.Y >= 0.2f ;
                Old = _PadOld[player].ThumbSticks.Left.Y >= 0.2f ;
                res2 = res2 || check(press, newAction, New, Old);
            }
            else if (s.CompareTo("Down") == 0)
            {
                New = _PadNew[player].DPad.Down == ButtonState.Pressed;
                Old = _PadOld[player].DPad.Down == ButtonState.Pressed;
                res = res || check(press, newAction, New, Old);
                New = _PadNew[player].ThumbSticks.Left.Y <= -0.2f ;
                Old = _PadOld[player].ThumbSticks.Left.Y <= -0.2f ;
                res2 = res2 || check(press, newAction, New, Old);
            }
            else if (s.CompareTo("A") == 0)
            {
                New = _PadNew[player].Buttons.A == ButtonState.Pressed;
                Old = _PadOld[player].Buttons.A == ButtonState.Pressed;
                res = res || check(press, newAction, New, Old);
            }
            else if (s.CompareTo("B") == 0)
            {
                New = _PadNew[player].Buttons.B == ButtonState.Pressed;
                Old = _PadOld[player].Buttons.B == ButtonState.Pressed;
                res = res || check(press, newAction, New, Old);
            }
            else if (s.CompareTo("X") == 0)
            {
                New = _PadNew[player].Buttons.X == ButtonState.Pressed;
                Old = _PadOld[player].Buttons.X == ButtonState.Pressed;
                res = res || check(press, newAction, New, Old);
            }
            else if (s.CompareTo("Y") == 0)
            {
                New = _PadNew[player].Buttons.Y == ButtonState.Pressed;
                Old = _PadOld[player].Buttons.Y == ButtonState.Pressed;
                res = res || check(press, newAction, New, Old);
            }
            else if (s.CompareTo("LB") == 0)
            {
                New = _PadNew[player].Buttons.LeftShoulder == ButtonState.Pressed;
                Old = _PadOld[player].Buttons.LeftShoulder == ButtonState.Pressed;
                res = res || check(press, newAction, New, Old);
            }
            else if (s.CompareTo("RB") == 0)
            {
                New = _PadNew[player].Buttons.RightShoulder == ButtonState.Pressed;
                Old = _PadOld[player].Buttons.RightShoulder == ButtonState.Pressed;
                res = res || check(press, newAction, New, Old);
            }
            else if (s.CompareTo("LT") == 0)
            {
                // LT and RT read the stick clicks (LeftStick and RightStick buttons), not the
                // analog triggers.
                New = _PadNew[player].Buttons.LeftStick == ButtonState.Pressed;
                Old = _PadOld[player].Buttons.LeftStick == ButtonState.Pressed;
                res = res || check(press, newAction, New, Old);
            }
            else if (s.CompareTo("RT") == 0)
            {
                New = _PadNew[player].Buttons.RightStick == ButtonState.Pressed;
                Old = _PadOld[player].Buttons.RightStick == ButtonState.Pressed;
                res = res || check(press, newAction, New, Old);
            }
            else if (s.CompareTo("Left2") == 0)
            {
                // Left2 to Down2 read only the right stick. checkGameButton uses them to pan the
                // view.
                New = _PadNew[player].ThumbSticks.Right.X <= -0.2f ;
                Old = _PadOld[player].ThumbSticks.Right.X <= -0.2f ;
                res2 = res2 || check(press, newAction, New, Old);
            }
            else if (s.CompareTo("Right2") == 0)
            {
                New = _PadNew[player].ThumbSticks.Right.X >= 0.2f ;
                Old = _PadOld[player].ThumbSticks.Right.X >= 0.2f ;
                res2 = res2 || check(press, newAction, New, Old);
            }
            else if (s.CompareTo("Up2") == 0)
            {
                New = _PadNew[player].ThumbSticks.Right.Y >= 0.2f ;
                Old = _PadOld[player].ThumbSticks.Right.Y >= 0.2f ;
                res2 = res2 || check(press, newAction, New, Old);
            }
            else if (s.CompareTo("Down2") == 0)
            {
                New = _PadNew[player].ThumbSticks.Right.Y <= -0.2f ;
                Old = _PadOld[player].ThumbSticks.Right.Y <= -0.2f ;
                res2 = res2 || check(press, newAction, New, Old);
            }
            if (res) return true;
            else return res2;
        }

        #endregion
      
        #region KEY
        /// <summary>
        /// Keyboard equivalents of the pad names: Enter is Start, Escape is Back, the arrows are
        /// directions, S, D, F and G are A, B, X and Y, and top-row 1 to 4 are LB, RB, LT and RT.
        /// The ifs are not chained, but the names are distinct, so at most one assigns res.
        /// </summary>
        internal bool checkKey(string s, bool press, bool newAction)
        {
            bool res = false;
            if (s.CompareTo("Start") == 0)
            {
                res = check(press, newAction, _KeyNew.IsKeyDown(Keys.Enter), _KeyOld.IsKeyDown(Keys.Enter));
            }
            if (s.CompareTo("Back") == 0)
            {
                res = check(press, newAction, _KeyNew.IsKeyDown(Keys.Escape), _KeyOld.IsKeyDown(Keys.Escape));
            }
            if (s.CompareTo("Left") == 0)
            {
                res = check(press, newAction, _KeyNew.IsKeyDown(Keys.Left), _KeyOld.IsKeyDown(Keys.Left));
            }
            if (s.CompareTo("Right") == 0)
            {
                res = check(press, newAction, _KeyNew.IsKeyDown(Keys.Right), _KeyOld.IsKeyDown(Keys.Right));
            }
            if (s.CompareTo("Up") == 0)
            {
                res = check(press, newAction, _KeyNew.IsKeyDown(Keys.Up), _KeyOld.IsKeyDown(Keys.Up));
            }
            if (s.CompareTo("Down") == 0)
            {
                res = check(press, newAction, _KeyNew.IsKeyDown(Keys.Down), _KeyOld.IsKeyDown(Keys.Down));
            }
            if (s.CompareTo("A") == 0)
            {
                res = check(press, newAction, _KeyNew.IsKeyDown(Keys.S), _KeyOld.IsKeyDown(Keys.S));
            }
            if (s.CompareTo("B") == 0)
            {
                res = check(press, newAction, _KeyNew.IsKeyDown(Keys.D), _KeyOld.IsKeyDown(Keys.D));
            }
            if (s.CompareTo("X") == 0)
            {
                res = check(press, newAction, _KeyNew.IsKeyDown(Keys.F), _KeyOld.IsKeyDown(Keys.F));
            }
            if (s.CompareTo("Y") == 0)
            {
                res = check(press, newAction, _KeyNew.IsKeyDown(Keys.G), _KeyOld.IsKeyDown(Keys.G));
            }
            if (s.CompareTo("LB") == 0)
            {
                res = check(press, newAction, _KeyNew.IsKeyDown(Keys.D1), _KeyOld.IsKeyDown(Keys.D1));
            }
            if (s.CompareTo("RB") == 0)
            {
                res = check(press, newAction, _KeyNew.IsKeyDown(Keys.D2), _KeyOld.IsKeyDown(Keys.D2));
            }
            if (s.CompareTo("LT") == 0)
            {
                res = check(press, newAction, _KeyNew.IsKeyDown(Keys.D3), _KeyOld.IsKeyDown(Keys.D3));
            }
            if (s.CompareTo("RT") == 0)
            {
                res = check(press, newAction, _KeyNew.IsKeyDown(Keys.D4), _KeyOld.IsKeyDown(Keys.D4));
            }
            // Digits accept the numpad or the top row. The top-row digit is the same key used for
            // LB, RB or LT, so asking for either name sees the same press.
            if (s.CompareTo("1") == 0)
            {
                res = check(press, newAction, _KeyNew.IsKeyDown(Keys.NumPad1), _KeyOld.IsKeyDown(Keys.NumPad1))
                       || check(press, newAction, _KeyNew.IsKeyDown(Keys.D1), _KeyOld.IsKeyDown(Keys.D1));
            }
            if (s.CompareTo("2") == 0)
            {
                res = check(press, newAction, _KeyNew.IsKeyDown(Keys.NumPad2), _KeyOld.IsKeyDown(Keys.NumPad2))
                       || check(press, newAction, _KeyNew.IsKeyDown(Keys.D2), _KeyOld.IsKeyDown(Keys.D2));

            }
            if (s.CompareTo("3") == 0)
            {
                res = check(press, newAction, _KeyNew.IsKeyDown(Keys.NumPad3), _KeyOld.IsKeyDown(Keys.NumPad3))
                    || check(press, newAction, _KeyNew.IsKeyDown(Keys.D3), _KeyOld.IsKeyDown(Keys.D3));
            }
            return res;
        }
        #endregion

        #region MOUSE
        // Gestion des controles de la souris
        public bool checkMouse(string s, bool press, bool newAction)
        {
            bool New, Old;
            // The mouse has only A (left button), X (middle button) and B (right button). Every
            // other name, including Start, Back and the directions, returns false.
            if (s.CompareTo("A") == 0)
            {
                New = (_MouseNew.LeftButton == ButtonState.Pressed);
                Old = (_MouseOld.LeftButton == ButtonState.Pressed);
                return check(press, newAction, New, Old);
            }
            else if (s.CompareTo("X") == 0)
            {
                New = (_MouseNew.MiddleButton == ButtonState.Pressed);
                Old = (_MouseOld.MiddleButton == ButtonState.Pressed);
                return check(press, newAction, New, Old);
            }
            else if (s.CompareTo("B") == 0)
            {
                New = (_MouseNew.RightButton == ButtonState.Pressed);
                Old = (_MouseOld.RightButton == ButtonState.Pressed);
                return check(press, newAction, New, Old);
            }
            return false;
        }
        #endregion

        // Methode de verification abstraite
        private bool check(bool press, bool newAction, bool New, bool Old)
        {
            // With newAction, this is true only on the frame the state changes to press: press
            // true means just pressed, press false means just released. Without newAction it is a
            // level test. For example, A held over two frames gives true then false with (true,
            // true), and true then true with (true, false).
            if (newAction)
            {
                if (press == New && New != Old) return true;
            }
            else
            {
                if (press == New) return true;
            }
            return false;
        }
        // Verification des touche pressé pendant le jeux
        private void checkGamePress(int player)
        {
            // Pause toggles on release of Back or Start (press false with newAction), once per
            // release. The mouse slot never matches these names, so it cannot toggle pause here.
            if (check(player, "Back", false, true) != 0 || check(player, "Start", false, true) != 0)
            {
                G.setPause(!G.getPause());
            }
            // Page 14 is where this method sends a finished player. Every other page is normal
            // play.
            if (G.getMenu().getPage(player) != 14)//Touche valide pour chease mais pas pour endgame
            {
                Point pos = getMousePos(player);
                // Pointer positions left of 100 or right of 700 go to checkInterfaceClick, which
                // handles the minimap and menu buttons. The middle strip is treated as the map.
                if (pos.X < 100 || pos.X > 700) checkInterfaceClick(player);//Controle des interfaces
                else checkInGameClick(player);//Controle dans jeu
                // A player flagged in D.endGame moves to page 14 on any fresh A or B, with the
                // pause lifted first.
                if (D.endGame[player] && (check(player, "A", true, true) != 0 || check(player, "B", true, true) != 0))
                {
                    G.setPause(false);
                    G.getMenu().setPage(player, 14);
                }
                // B advances a pending dialogue here. The click handlers act on B only when
                // D.noDialogue() holds.
                if (!D.noDialogue() && check(player, "B", true, true) != 0)
                {
                    D.checkDialogue();
                }
            }
            else if (check(player, "A", true, true) != 0 || check(player, "B", true, true) != 0)
            {
                // With one player left, the game ends for everyone and the devices are reset for
                // the menus. On Windows the mouse returns to slot 0. On Xbox in campaign mode
                // (gameKind 3), a pad that was moved into slot 0 goes back to its own slot: code
                // 12 in slot 0 becomes slot 2's code, and slot 0 is emptied.
                if(getPlayerNb() == 1)
                {
                    D.setEndGame();
                    if (!G._XBOX)
                    {
                        _Control[player] = 0;
                        _Control[0] = 1;
                    }
                    else if (G.gameKind == 3 && _Control[0] - 10 != 0)
                    {
                        _Control[_Control[0] - 10] = _Control[0];
                        _Control[0] = 0;
                    }
                }
                else
                {
                    // With others still playing, only this slot drops out. The game is unpaused
                    // and selectMasterScale is called again for the remaining slots.
                    _Control[player] = 0;
                    G.setPause(false);
                    G.selectMasterScale();
                }
            }
            // Runs every frame for an active slot, page 14 included.
            checkGameButton(player);// Controle des boutons du jeu
        }
        // Controle des touches sur les boutons de la souris
        private void checkGameButton(int player)
        {
            // Number keys open build/trade/offering pages, but only for mouse/keyboard (Windows),
            // so only the slot that holds the keyboard (code 1) reacts to them.
            if (!G._XBOX && _Control[player] == 1)
            {
                // Each digit clears any pending selection. Digit 3 stores (-3, 1), which the
                // offering page in checkInterfaceClick reads as target camp 1.
                if (checkKey("1", true, true))
                {
                    D.caseSelect[player] = new Point(-1, -1);
                    G.getMenu().setPage(player, 11);
                }
                else if (checkKey("2", true, true))
                {
                    D.caseSelect[player] = new Point(-1, -1);
                    G.getMenu().setPage(player, 12);
                }
                else if (checkKey("3", true, true))
                {
                    D.caseSelect[player] = new Point(-3, 1);
                    G.getMenu().setPage(player, 13);
                }
            }
            // On Windows slot 0, the slot the constructor gives the mouse, is skipped.
            if (G._XBOX || player > 0)
            {
                // Holding LB (level test) keeps a build list open. On the first held frame it
                // opens page 11 with the list cursor at 15. On each frame after that, the list
                // cursor is passed as the hovered button, so a fresh A picks that entry and fresh
                // Up or Down steps it. Releasing both shoulders resets the list cursor, which lets
                // moveCursor move the pointer again.
                if (check(player, "LB", true, false) != 0)
                {
                    if (D.getCursorMenu(player) == -1)
                    {
                        D.getTexte().setDialogue(3);
                        G.getMenu().setPage(player, 11);// construction
                        D.setCursorMenu(player, 15);
                        D.caseSelect[player] = new Point(-1, -1);
                    }
                    checkInterfaceBuild(player, D.getCursorMenu(player));
                    if (check(player, "Up", true, true) != 0) D.changeCursorMenu(player, -1);
                    if (check(player, "Down", true, true) != 0) D.changeCursorMenu(player, 1);

                }
                else if (check(player, "RB", true, false) != 0)
                {
                    // RB does the same for the trade list on page 12, starting at 14. That is the
                    // first of the trade buttons 14 to 16, which checkInterfaceTrade turns into
                    // build types.
                    if (D.getCursorMenu(player) == -1)
                    {
                        D.getTexte().setDialogue(10);
                        G.getMenu().setPage(player, 12);// trade
                        D.setCursorMenu(player, 14);
                        D.caseSelect[player] = new Point(-1, -1);
                    }
                    checkInterfaceTrade(player, D.getCursorMenu(player));
                    if (check(player, "Up", true, true) != 0) D.changeCursorMenu(player, -1);
                    if (check(player, "Down", true, true) != 0) D.changeCursorMenu(player, 1);
                }
                else
                {
                    D.resetCursorMenu(player);// rien
                }
            }
            // Pointer edge scrolling and, for slot 0, wheel zoom.
            setScreenParam(player);// position de l'ecran si la souris est sur les bord
            // Mouvement de l'ecran;
            Point dec = new Point();//position de deplacement
            if (!G._XBOX && _Control[player] == 1)
            {
                // If Left and Right are both held, Right wins because it is assigned last. Down
                // likewise wins over Up.
                if (checkKey("Left", true, false)) dec.X = -1;
                if (checkKey("Right", true, false)) dec.X = 1;
                if (checkKey("Up", true, false)) dec.Y = -1;
                if (checkKey("Down", true, false)) dec.Y = 1;
                // The arrow keys move the view of the keyboard's slot only, so dec starts again
                // from zero for the pad's right stick below.
                setScreenParam(player, dec);
                dec = new Point();
            }
            // checkPad is given the slot number as a pad index. On Windows the pan goes to view
            // player+1, so pad n pans view n+1, the slot the constructor pairs with pad n. While
            // slot 0 (the mouse) is handled on Windows, pad 0 pans view 1.
            if (checkPad(player, "Left2", true, false)) dec.X = -1;
            if (checkPad(player, "Right2", true, false)) dec.X = 1;
            if (checkPad(player, "Up2", true, false)) dec.Y = -1;
            if (checkPad(player, "Down2", true, false)) dec.Y = 1;
            if (!G._XBOX)
                setScreenParam(player + 1, dec);
            else
                setScreenParam(player, dec);
        }
        // Check click dans le jeu (en dehors de l'interface)
        private void checkInGameClick(int player)
        {
            // caseSelect[player] encodes the pending action: X -1 means nothing, X -2 means build
            // with the cell type in Y, and X -3 means offering with the target camp in Y.
            Point c = D.getCursorCase(player);
            if (check(player, "A", true, true) != 0)// Touche de construction
            {
                if (D.getMap().inBorder(c))
                {
                    // In build mode, type 13 (from trade button 16) changes the cell's ground
                    // instead of placing a building.
                    if (D.caseSelect[player].X == -2)// verifie si on peut construire sur cette case
                    {
                        if (D.isConstructionOk(player, c, D.caseSelect[player].Y))
                        {
                            if (D.caseSelect[player].Y == 13)   D.changeGround(player, c, player);
                            else                                
                            {
                                bool b = D.createBuilding(player, c, player, D.caseSelect[player].Y);
                                // Types 5, 6 and 7 queue fixed dialogue entries after a successful
                                // placement. caseSelect is left unchanged, so build mode stays on
                                // and the same type can be placed again.
                                if (b)
                                {
                                    if (D.caseSelect[player].Y == 5)
                                    {
                                        D.getTexte().setDialogue(4);
                                        D.getTexte().setDialogue(5);
                                    }
                                    if (D.caseSelect[player].Y == 6)
                                    {
                                        D.getTexte().setDialogue(6);
                                        D.getTexte().setDialogue(22);
                                        D.getTexte().setDialogue(7);
                                    }
                                    if(D.caseSelect[player].Y == 7)
                                    {
                                        D.getTexte().setDialogue(12);
                                        D.getTexte().setDialogue(23);
                                        D.getTexte().setDialogue(24);
                                        D.getTexte().setDialogue(13);
                                    }
                                }
                            }
                        }
                    }
                    else if (D.getCursorMenu(player) == -1)
                    {
                        int camp = D.getMap().getCamp(c);
                        if (camp != -1 && camp != player)
                        {
                            D.getTexte().setDialogue(16);
                            G.getMenu().setPage(player, 13);
                            D.caseSelect[player] = new Point(-3, camp);
                        }
                    }
                }
            }
            // B cancels build mode first. Only when no build mode is active does it delete, and
            // only buildings (decoration 5 or more) on the player's own cells.
            if (check(player, "B", true, true) != 0 && D.noDialogue())// Suppression batiment
            {
                if (D.caseSelect[player].X == -2)
                {
                    D.caseSelect[player] = new Point(-1, -1);
                }
                else if (D.getMap().inBorder(c))
                {
                    int camp = D.getMap().getCamp(c);
                    if (camp == player)
                    {
                        int deco = D.getMap().getDeco(c);
                        if (deco >= 5) D.deleteBuilding(c, player, deco);
                    }
                }
            }
        }
        // Check click dans l'interface
        private void checkInterfaceClick(int player)
        {
            Point mp = getMousePos(player);// Position de la souris
            Vector2 caseSize = G.getCaseSize(); // Taille des cases
            Vector2 minimapPos = G.miniMapPos;// Pos minimap
            // The minimap is a 90 by 90 square starting at miniMapPos, with exclusive bounds.
            if (mp.X > minimapPos.X && mp.Y > minimapPos.Y && mp.X < minimapPos.X + 90 && mp.Y < minimapPos.Y + 90)//MINIMAP
            {
                // Minimap pixels per map cell, taken from the map width only and used for both
                // axes. With mapSize.X of 45 the scale is 2, so a click 30 right and 10 down from
                // the corner gives cell (15, 5). With a caseSize of 32, that becomes view position
                // (480, 160).
                float scale = (float)90 / G.mapSize.X;
                Vector2 posMiniMap = new Vector2((mp.X - minimapPos.X) / scale, (mp.Y - minimapPos.Y) / scale);
                // A is a level test here, so holding it while dragging keeps moving the view.
                if (check(player, "A", true, false) != 0)
                {
                    Point posCase = new Point((int)(posMiniMap.X * caseSize.X), (int)(posMiniMap.Y * caseSize.Y));
                    D.getWindowManager().setPos(player, posCase);
                    D.rebuildMiniMap();
                }
            }
            else
            {//MENU
                int but = G.getMenu().getBFly(player);// Numero du bouton
                if (G.getMenu().getPage(player) >= 10) // Gameplay
                {
                    if (check(player, "A", true, true) != 0)
                    {
                        // On the pause page, any button other than none (-1) and 12 unpauses
                        // before its own action runs.
                        if (but != -1 && but != 12 && G.getMenu().getPage(player) == 10) G.setPause(false);// Reprendre
                        if (but == 0)
                        {
                            D.caseSelect[player] = new Point(-1,-1);
                            D.getTexte().setDialogue(3);
                            G.getMenu().setPage(player, 11); // affichage des constructions
                        }
                        else if (but == 1)// Trade
                        {
                            D.caseSelect[player] = new Point(-1, -1);
                            D.getTexte().setDialogue(10);
                            G.getMenu().setPage(player, 12);// affichage des offres
                        }
                        else if (but == 2)// Cultes
                        {
                            D.caseSelect[player] = new Point(-3,1);
                            G.getMenu().setPage(player, 13);
                        }
                        else if (but == 3)
                        {
                            G.setPause(true);
                        }
                    }
                }
                // The page is read again because the block above may have changed it or the pause
                // in this same frame.
                if (G.getMenu().getPage(player) == 10)//Pause
                {
                    if (check(player, "A", true, true) != 0)
                    {
                        // On pause, button 11 goes to page 15 and button 12 to the end page 14,
                        // both unpaused.
                        if (G.getMenu().getBFly(player) == 11)
                        {
                            G.setPause(false);
                            G.getMenu().setPage(player, 15);
                        }
                        else if (G.getMenu().getBFly(player) == 12)
                        {
                            G.setPause(false);
                            G.getMenu().setPage(player, 14);
                        }
                    }
                }
                else if (G.getMenu().getPage(player) == 11)//Interface : Construction
                {
                    checkInterfaceBuild(player, but);
                }
                else if (G.getMenu().getPage(player) == 12)//Interface : Trade
                {
                    checkInterfaceTrade(player,but);
                }
                else if (G.getMenu().getPage(player) == 13)// Interface : Cultes
                {
                    if (check(player, "A", true, true) != 0)
                    {
                        // Offering buttons 11 to 13 pass gift kind 0 to 2 for the camp stored in
                        // caseSelect[player].Y. For example, button 12 with caseSelect (-3, 2)
                        // calls changeGift(player, 2, 1).
                        if (but == 11 || but == 12 || but == 13)
                        {
                            int camp = D.caseSelect[player].Y;
                            D.getTown().changeGift(player, camp, but - 11);
                        }
                    }
                }
            }
            // B here only cancels build mode. Deletion is handled in checkInGameClick.
            if (check(player, "B", true, true) != 0 && D.noDialogue())// Touche de retour dans le jeu = reset selection menu
            {
                if (D.caseSelect[player].X == -2)
                {
                    D.caseSelect[player] = new Point(-1, -1);
                }
            }
        }
        // Gestion du menu de construction
        private void checkInterfaceBuild(int player, int but)
        {
            if (check(player, "A", true, true) != 0)
            {
                // Nine build buttons: caseType = 5 + (i % 4) * 3 + i / 4. For i from 0 to 8 this
                // gives types 5, 8, 11, 14, 6, 9, 12, 15, 7. For example, button 16 is i 5, so 5 +
                // 3 + 1 = 9, and the LB list's start at 15 is i 4, giving type 6.
                if (but >= 11 && but <= 19)
                {
                    int i = but - 11;
                    int caseType = 5 + i % 4 * 3 + i / 4;
                    // X -2 marks build mode. The next A on the map in checkInGameClick places this
                    // type.
                    D.caseSelect[player] = new Point(-2, caseType);// Type de bouton menu cratetirer
                }
            }
        }
        // Gestion du menu de trade
        private void checkInterfaceTrade(int player, int but)
        {
            if (check(player, "A", true, true) != 0)
            {
                // Buttons 11 to 13 change trade option 0 to 2. Buttons 14 to 16 enter build mode
                // for types 7, 10 and 13, and type 13 is the ground change in checkInGameClick.
                if (but >= 11 && but <= 13) D.getTown().changeTrade(player, but - 11);
                else if (but >= 14 && but <= 16)// Trade
                {
                    int i = but - 14;
                    int caseType = 7 + i * 3;
                    D.caseSelect[player] = new Point(-2, caseType);// Type de bouton menu cratetirer
                }
            }
        }
        // Controle de la position des ecrans suivant la souris
        private void setScreenParam(int player)
        {
            // Scrolls 4 units per frame when the pointer is within 8 of the left or right edge, or
            // 6 of the top or bottom, of the 800 by 600 space. For example, X at 795 gives +4.
            int vit = 4;
            Point dec = new Point();
            Point mp = getMousePos(player);
            if (mp.X < 8) dec.X = -vit;
            if (mp.X > 792) dec.X = vit;
            if (mp.Y < 6) dec.Y = -vit;
            if (mp.Y > 594) dec.Y = vit;
            D.getWindowManager().movePos(player, dec);
            // Wheel zoom is read only for slot 0. Any change in wheel value since the last frame
            // steps the scale by exactly 1, however far the wheel turned.
            if (player==0)
            {
                if (_MouseNew.ScrollWheelValue > _MouseOld.ScrollWheelValue)
                {
                    G.updateMasterScale(1);
                }
                if (_MouseNew.ScrollWheelValue < _MouseOld.ScrollWheelValue)
                {
                    G.updateMasterScale(-1);
                }
            }
        }
        // Update Ecran
        private void setScreenParam(int player, Point dec)
        {
            int vit = 4;
            // dec holds -1, 0 or 1 per axis and becomes a 4-unit step, the same speed as edge
            // scrolling.
            dec = new Point(dec.X * vit, dec.Y * vit);
            D.getWindowManager().movePos(player, dec);
        }
        // Verification des touche pressé dans les menu
        internal void checkMenuPress(int player)
        {
            Menu menu = G.getMenu();
            if (menu.getPage(player) == 1)// Menu
            {
                if (check(player, "A", true, true) != 0)
                {
                    // Solo: in campaign mode (gameKind 3) the world type becomes campaign - 1, or
                    // 7 when campaign is 0. Then a world is built and the settings page 5 opens.
                    if (menu.getBFly(player) == 0)  // Solo
                    {
                        if(G.gameKind == 3)
                        {
                            if (G.campaign == 0) G.worldType = 7;
                            else G.worldType = G.campaign -1;
                        }
                        D.setWorld();
                        menu.setPage(5);
                    }
                    if (menu.getBFly(player) == 1) menu.setPage(2);
                    if (menu.getBFly(player) == 2) menu.setPage(3);
                    if (menu.getBFly(player) == 3)
                    {
                        // On Xbox in trial mode the fourth button opens the marketplace instead of
                        // the credits page.
                        if (G.trial && G._XBOX)G.launchMarket(player);
                        else menu.setPage(4);
                    }
                    if (menu.getBFly(player) == 4) G.Exit();
                }
            }
            else if (menu.getPage(player) == 2)// Tutoriel
            {
                if (check(player, "A", true, true) != 0)
                {
                    if (menu.getBFly(player) == 0) menu.setPage(1);
                }
            }
            else if (menu.getPage(player) == 3)// Options
            {
                // Options: button 0 saves and returns to the main page, button 1 changes music
                // volume, and button 2 or higher picks language (button - 2). For example, button
                // 3 selects language 1.
                if (check(player, "A", true, true) != 0 && menu.getBFly(player) != -1)
                {
                    if (menu.getBFly(player) == 0)
                    {
                        menu.setPage(1);
                        G.getSaveManager().sauver();
                    }
                    else if (menu.getBFly(player) == 1)
                    {
                        D.getSoundManager().changeMusicVolume();
                    }
                    else if (menu.getBFly(player) > 1) G.setLangage(menu.getBFly(player)-2);
                }
                // LB and RB work only for pad slots, since checkMouse knows neither name.
                if (check(player, "LB", true, true) != 0) G.setXBOXViewPortScale(1);
                if (check(player, "RB", true, true) != 0) G.setXBOXViewPortScale(-1);
            }
            else if (menu.getPage(player) == 4)// Credit
            {
                if (check(player, "A", true, true) != 0)
                {
                    if (menu.getBFly(player) == 0) menu.setPage(1);
                }
            }
            else if (menu.getPage(player) == 5)// Solo == reglages avant de lancer la map
            {
                if (check(player, "A", true, true) != 0)
                {
                    if (menu.getBFly(player) == 0) D.setWorld();// Nouvelle Map
                    else if(menu.getBFly(player) == 1)
                    {
                        // Normally goes to the multiplayer page 6. In campaign mode it skips that
                        // page and starts play on page 15. If a slot other than 0 started it, slot
                        // 0 receives code 10 + player and the starting slot is emptied; for
                        // example, slot 2 makes slot 0 hold 12. The one-player end-game branch
                        // moves it back.
                        if (D.isPlayable())
                        {
                            G.getMenu().setPage(6);
                            if(G.gameKind == 3)
                            {
                                G.inMenu = false;
                                G.getMenu().setPage(15);
                                if (player != 0)
                                {
                                    _Control[0] = 10 + player;
                                    _Control[player] = 0;
                                }
                            }
                        }
                    }
                    else if (menu.getBFly(player) == 2) menu.setPage(1);
                    else if (menu.getBFly(player) == 3)
                    {
                        // Toggles between free mode (0) and campaign (3). Leaving campaign resets
                        // world to (0, 1) and the type to 0.
                        if (G.gameKind == 0)
                        {
                            G.gameKind = 3;
                            if(G.campaign == 0) G.worldType= 7;
                            else G.worldType = G.campaign-1;
                        }
                        else
                        {
                            G.gameKind = 0;
                            G.world = new Point(0, 1);
                            G.worldType = 0;
                        }
                        D.setWorld();
                    }
                    else if (menu.getBFly(player) == 4)// Bouton vers la gauche
                    {
                        // Cycles the world type. Free mode steps through 0..7 and wraps. In
                        // campaign only types up to campaign - 1, plus type 7, are offered: with
                        // campaign 3 the order is 7, 0, 1, 2, 7. With campaign 0 the test fails
                        // and the type stays 7.
                        if (G.gameKind == 0 || G.campaign-1 > G.worldType || (G.worldType==7 && G.campaign>0))// changement de type de world
                        {
                            G.worldType++;
                            if (G.worldType == 8) G.worldType = 0;
                            D.setWorld();
                        }
                        else
                        {
                            G.worldType = 7;
                            D.setWorld();
                        }

                    }
                    else if (menu.getBFly(player) == 5 && G.gameKind == 0)// Bouton vers la DROITE
                    {
                        // World coordinates cycle through 0..4, in free mode only.
                        G.world.X++;
                        if (G.world.X == 5) G.world.X = 0;
                        D.setWorld();
                    }
                    else if (menu.getBFly(player) == 6 && G.gameKind == 0)// Bouton vers la BAS
                    {
                        G.world.Y++;
                        if (G.world.Y == 5) G.world.Y = 0;
                        D.setWorld();
                    }
                }
            }
            else if (menu.getPage(player) == 6)// Multi
            {
                if (check(player, "A", true, true) != 0)
                {
                    if (menu.getBFly(player) == 0)      // Go
                    {
                        G.inMenu = false;
                        D.rebuildMiniMap();
                        G.getMenu().setPage(15);
                        G.selectMasterScale();
                    } 
                    else if (menu.getBFly(player) == 1)  // Back
                    {
                        menu.setPage(5);
                        for(int i = 0; i < 4;i++)
                        {
                            if (player != i) _Control[i] = 0;
                        }
                    }
                    else if (menu.getBFly(player) >=2)
                    {
                        // Buttons 2 to 17 come in pairs for eight rows: even offsets call changeIA
                        // and odd offsets call changeTeam on row (button - 2) / 2. For example,
                        // button 7 is offset 5, so it calls changeTeam(2). Buttons 18 and up call
                        // changeIA(button - 10), so button 18 gives 8.
                        if(menu.getBFly(player)<18)
                        {
                            if ((menu.getBFly(player)-2)%2 == 0) D.getTown().changeIA((menu.getBFly(player) - 2) / 2);
                            else D.getTown().changeTeam((menu.getBFly(player) - 2) / 2);
                        }
                        else D.getTown().changeIA(menu.getBFly(player) - 10);
                    }
                }
            }
            // On Xbox, B goes back from any menu page except 0, 1 and 10. From multiplayer it goes
            // to page 5 and drops every other slot, as the Back button does. From any other page
            // it goes to the main page 1.
            if ((menu.getPage(player) != 0 && menu.getPage(player) != 1 && menu.getPage(player) != 10) && G._XBOX)
            {
                if (check(player, "B", true, true) != 0)
                {
                    if (menu.getPage(player) == 6)
                    {
                        menu.setPage(5);
                        for(int i = 0; i < 4;i++)
                        {
                            if (player != i) _Control[i] = 0;
                        }
                    }
                    else menu.setPage(1);
                }
            }
        }
        // Vrai si un control(son index) est actif
        internal bool isPlaying(int i)
        {
            // Slot indexes above 3 are not playing. Any slot with a non-zero code is.
            if (i > 3) return false;
            if (_Control[i] != 0) return true;
            return false;
        }
        // Nombre de controles actifs
        internal int getPlayerNb()
        {
            int nb = 0;
            for (int i = 0; i < 4;i++)
            {
                if (isPlaying(i)) nb++;
            }
            return nb;
        }
        // retourne le joueur unique
        internal int getOnlyPlayer()
        {
            // Returns the slot index, not its code, or -1 when zero or several slots are active.
            if(getPlayerNb() == 1)
            {
                for(int i = 0; i < 4;i++)
                {
                    if (isPlaying(i)) return i;
                }
            }
            return -1;
        }
        // Le joueur numero i
        internal int getControl(int i)
        {
            // Raw control code: 0, 1 or 10..13.
            return _Control[i];
        }
    }
}
