/*
 * Drives the audiometry control panel. Most of its buttons act on the audiogram by simulating
 * keyboard input through KeyInputAdapter. Arrow, Delete and S keys are pressed and released at
 * once, while the play button holds Space down until the stop command releases it. The ear buttons
 * and the focus command write SelectedEar on the shared tone reading type holder, and the play
 * button is disabled whenever that holder's ear is Binaural.
 */
namespace ObdeVex.Modules.Audiometer.ViewModels
{
#region Using Directives

using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using ObdeVex.Common.AudiometryChart.Model;
using ObdeVex.Common.Tools.WPF;
using ObdeVex.Modules.Audiometer.Services;
using Prism.Commands;
using Prism.Mvvm;

#endregion

public class AudiometryControlPanelViewModel : BindableBase
{
    #region Fields

    /// <summary>
    /// Tags passed as the ButtonPressCommand parameter; each one maps to one case in ButtonPress.
    /// </summary>
    public const string LeftEar = "LeftEar";

    public const string MoveDown = "MoveDown";

    public const string MoveLeft = "MoveLeft";

    public const string MoveRight = "MoveRight";

    public const string MoveUp = "MoveUp";

    public const string Remove = "Remove";

    public const string RightEar = "RightEar";

    public const string Save = "Save";

    /// <summary>
    /// Compared with the name of the keyboard-focused element to tell whether simulated keys will
    /// reach the audiogram.
    /// </summary>
    private const string audiogramCanvasName = "AudiogramCanvas";

    private const string PauseIcon = "Pause";

    private const string PlayIcon = "Play";

    /// <summary>
    /// Stays null when no provider is given, yet ButtonPress and FocusEar read it without a check.
    /// </summary>
    private readonly ReadingTypeHolder readingTypeHolder;

    private bool isPlayButtonDisabled;

    /// <summary>
    /// Icon key for the sound button: Play while idle, Pause while Space is held down.
    /// </summary>
    private string soundButtonKind = PlayIcon;

    #endregion

    #region Constructors and Destructors

    public AudiometryControlPanelViewModel(ReadingTypeHolderProvider readingTypeHolderProvider)
    {
        this.ButtonPressCommand = new DelegateCommand<string>(this.ButtonPress);
        this.StartPlaySoundCommand = new DelegateCommand(this.StartPlaySound);
        this.StopPlaySoundCommand = new DelegateCommand(this.StopPlaySound);

        this.FocusEarCommand = new DelegateCommand(this.FocusEar);

        if (readingTypeHolderProvider != null)
        {
            this.readingTypeHolder = readingTypeHolderProvider.ToneReadingTypeHolder;
            this.readingTypeHolder.ReadingTypeModelChanged += this.ReadingTypeHolder_ReadingTypeModelChanged;

            this.ValidatePlayButtonForBinaural();
        }
    }

    #endregion

    #region Public Properties

    public DelegateCommand<string> ButtonPressCommand { get; set; }

    public ICommand FocusEarCommand { get; set; }

    public bool IsPlayButtonDisabled
    {
        get => this.isPlayButtonDisabled;
        set => this.SetProperty(ref this.isPlayButtonDisabled, value);
    }

    public string SoundButtonKind
    {
        get => this.soundButtonKind;
        set => this.SetProperty(ref this.soundButtonKind, value);
    }

    public ICommand StartPlaySoundCommand { get; set; }

    public ICommand StopPlaySoundCommand { get; set; }

    #endregion

    #region Methods

    /// <summary>
    /// Focus is moved first so the simulated key lands on the audiogram canvas rather than on the
    /// pressed panel button. A tag that matches no case only refocuses.
    /// </summary>
    private void ButtonPress(string tag)
    {
        if (!this.IsFocusedOnAudiogram())
        {
            this.FocusEar();
        }

        switch (tag)
        {
            case MoveUp:
                KeyInputAdapter.PressAndRelaseKey(Key.Up);
                break;
            case MoveDown:
                KeyInputAdapter.PressAndRelaseKey(Key.Down);
                break;
            case MoveLeft:
                KeyInputAdapter.PressAndRelaseKey(Key.Left);
                break;
            case MoveRight:
                KeyInputAdapter.PressAndRelaseKey(Key.Right);
                break;
            case LeftEar:
                this.readingTypeHolder.SelectedEar = Domain.Ear.Left;
                break;
            case RightEar:
                this.readingTypeHolder.SelectedEar = Domain.Ear.Right;
                break;
            case Remove:
                // Delete and S get both press and release, like the arrow keys.
                KeyInputAdapter.PressAndRelaseKey(Key.Delete);
                break;
            case Save:
                KeyInputAdapter.PressAndRelaseKey(Key.S);
                break;
        }
    }

    private void FocusEar()
    {
        // Writing None and then the saved ear changes SelectedEar twice, so a real change happens
        // even when that ear was already selected.
        var selectedEar = this.readingTypeHolder.SelectedEar;

        //Bring the focus to a different ear
        this.readingTypeHolder.SelectedEar = Domain.Ear.None;

        //Set the focus back to the initial ear
        this.readingTypeHolder.SelectedEar = selectedEar;
    }

    private bool IsFocusedOnAudiogram()
    {
        // No focus, or a focused element that is not a FrameworkElement, yields null and counts as
        // not focused.
        var focusedElement = Keyboard.FocusedElement as FrameworkElement;

        return string.Equals(focusedElement?.Name, audiogramCanvasName, StringComparison.InvariantCulture);
    }

    private void ReadingTypeHolder_ReadingTypeModelChanged(object sender, PropertyChangedEventArgs e)
    {
        this.ValidatePlayButtonForBinaural();
    }

    private void StartPlaySound()
    {
        // Space is pressed without a release and stays down until StopPlaySound releases it, so
        // the two commands must be used as a pair.
        KeyInputAdapter.PressKey(Key.Space);
        this.SoundButtonKind = PauseIcon;
    }

    private void StopPlaySound()
    {
        KeyInputAdapter.ReleaseKey(Key.Space);
        this.SoundButtonKind = PlayIcon;
    }

    private void ValidatePlayButtonForBinaural()
    {
        // Re-run on every ReadingTypeModelChanged so the play button follows ear changes.
        this.IsPlayButtonDisabled = this.readingTypeHolder.SelectedEar == Domain.Ear.Binaural;
    }

    #endregion
}
}
