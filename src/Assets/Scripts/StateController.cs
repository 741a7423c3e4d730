/*
 * Static hub that holds shared controller references and a simple state machine: Start maps three
 * state values to their controller objects, and ChangeState ends the current state's controller,
 * updates CurrentState, then starts the new one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts
{
    public static class StateController
    {
        #region PublicVariable

        public static MoveStateController MoveDrumsState;
        public static SoundController SoundController;
        public static ShowWinAnimController WinAnimController;
        public static ReadyToSpinController ReadyToSpinState;
        public static ButtonController ButtonController;
        public static WaitController WaitController;
        public static MoveObjects MoveController;
        public static SpriteAnimation SpriteAnimationController;
        public static InitilizeController InitilizeController;

        #endregion

        #region CurrentState

        public static EnumStateType CurrentState = EnumStateType.ReadyToSpin;

        #endregion

        #region EnumState

        public enum EnumStateType
        {
            MainMenu,
            ReadyToSpin,
            MoveDrums,
            ShowWinAnim
        }

        #endregion

        #region DictionaryClass

        static readonly Dictionary<EnumStateType, IState> StateDictionary = new Dictionary<EnumStateType, IState>();

        #endregion

        public static void Start()
        {
            // Stores the references as they are at this moment, so these fields must be assigned
            // before Start runs; a second call throws because the keys already exist.
            StateDictionary.Add(EnumStateType.ReadyToSpin, ReadyToSpinState);
            StateDictionary.Add(EnumStateType.MoveDrums, MoveDrumsState);
            StateDictionary.Add(EnumStateType.ShowWinAnim, WinAnimController);
        }

        public static void ChangeState(EnumStateType newState)
        {
            // MainMenu has no entry, so a lookup for it throws; ending before reassigning lets the
            // old state finish first.
            StateDictionary[CurrentState].EndState();
            CurrentState = newState;
            StateDictionary[CurrentState].StartState();
        }
    }
}
