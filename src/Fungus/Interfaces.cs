/*
 * Declares contracts in the Fungus namespace with no implementation. UnityEngine is imported for
 * the AudioClip parameter of IWriterListener.OnStart, and IUpdateable has no access modifier, so
 * it is internal to its assembly.
 */
using UnityEngine;

namespace Fungus
{
    public interface IDialogInputListener
    {
        void OnNextLineEvent();
    }

    public interface ILocalizable
    {
        string GetStandardText();

        void SetStandardText(string standardText);

        string GetDescription();

        string GetStringId();
    }

    interface IUpdateable
    {
        void UpdateToVersion(int oldVersion, int newVersion);
    }

    public interface IWriterListener
    {
        void OnInput();

        void OnStart(AudioClip audioClip);

        void OnPause();

        void OnResume();

        void OnEnd(bool stopAudio);

        void OnGlyph();
    }
}
