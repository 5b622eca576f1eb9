/*
 * Runs a rhythm minigame in which stars carrying the notes of one of two hard-coded melodies are
 * spawned on three lines, with bombs mixed in. Start builds both note tables, gives each note a
 * pool of extra AudioSources sized from its longest run of repeats, and disables the component
 * until a reset. _Reset switches to the other melody and slides its title in and out, and Update
 * does nothing until that animation ends. Update then spawns one item per delay interval, stepping
 * melodyIndex through the table. Each completed pass raises star speed, shortens the interval and
 * picks new bomb positions, and the game finishes and reports the level score on a win or a loss.
 */
#region

using UnityEngine;

#endregion

public class AllStars : MiniGame
{
    public float RepeatTime;
    public float StartSpeed;
    public float IncreaseSpeedPerCycleAmount;
    public float Delay;
    public TextMesh songNameText;
    public GOAnimator songNameAnimator;
    public Transform songNameTextTransform;
    /// <summary>
    /// Lower and upper bounds, both inclusive, of how many bombs SetBombsInSong places in each pass
    /// of the melody.
    /// </summary>
    public int MinBombsPerCycle;
    public int MaxBombPerCycle;
    public int CyclesNeededToPass;
    /// <summary>
    /// One note table per melody, indexed by musicTurn; noteIndex is 1-based, and must stay within
    /// 1..5 for melody 0 and 1..8 for melody 1 to fit the pool arrays.
    /// </summary>
    readonly MusicNote[][] notes = new MusicNote[2][];
    /// <summary>
    /// Extra AudioSources indexed as [melody][noteIndex - 1][copy], used when a note's shared sound
    /// is still playing.
    /// </summary>
    private AudioSource[][][] soundfiles;
    public override void Start()
    {
        int n = 0;
        notes[0] = new MusicNote[51];

        notes[0][n++] = new MusicNote(1, 0.125f);
        notes[0][n++] = new MusicNote(1, 0.125f);
        notes[0][n++] = new MusicNote(1, 0.25f);
        notes[0][n++] = new MusicNote(1, 0.125f);
        notes[0][n++] = new MusicNote(1, 0.125f);
        notes[0][n++] = new MusicNote(1, 0.25f);
        notes[0][n++] = new MusicNote(1, 0.125f);
        notes[0][n++] = new MusicNote(2, 0.125f);
        notes[0][n++] = new MusicNote(3, 0.125f);
        notes[0][n++] = new MusicNote(4, 0.125f);
        notes[0][n++] = new MusicNote(1, 0.50f);
        notes[0][n++] = new MusicNote(5, 0.125f);
        notes[0][n++] = new MusicNote(5, 0.125f);
        notes[0][n++] = new MusicNote(5, 0.125f);
        notes[0][n++] = new MusicNote(5, 0.0625f);
        notes[0][n++] = new MusicNote(5, 0.0625f);
        notes[0][n++] = new MusicNote(1, 0.125f);
        notes[0][n++] = new MusicNote(1, 0.125f);
        notes[0][n++] = new MusicNote(1, 0.125f);
        notes[0][n++] = new MusicNote(1, 0.125f);
        notes[0][n++] = new MusicNote(4, 0.125f);
        notes[0][n++] = new MusicNote(4, 0.125f);
        notes[0][n++] = new MusicNote(1, 0.125f);
        notes[0][n++] = new MusicNote(4, 0.25f);
        notes[0][n++] = new MusicNote(2, 0.25f);
        notes[0][n++] = new MusicNote(1, 0.125f);
        notes[0][n++] = new MusicNote(1, 0.125f);
        notes[0][n++] = new MusicNote(1, 0.25f);
        notes[0][n++] = new MusicNote(1, 0.125f);
        notes[0][n++] = new MusicNote(1, 0.125f);
        notes[0][n++] = new MusicNote(1, 0.25f);
        notes[0][n++] = new MusicNote(1, 0.125f);
        notes[0][n++] = new MusicNote(2, 0.125f);
        notes[0][n++] = new MusicNote(3, 0.125f);
        notes[0][n++] = new MusicNote(4, 0.5f);
        notes[0][n++] = new MusicNote(1, 0.125f);
        notes[0][n++] = new MusicNote(5, 0.125f);
        notes[0][n++] = new MusicNote(5, 0.125f);
        notes[0][n++] = new MusicNote(5, 0.125f);
        notes[0][n++] = new MusicNote(5, 0.0625f);
        notes[0][n++] = new MusicNote(5, 0.0625f);
        notes[0][n++] = new MusicNote(1, 0.125f);
        notes[0][n++] = new MusicNote(1, 0.125f);
        notes[0][n++] = new MusicNote(1, 0.125f);
        notes[0][n++] = new MusicNote(1, 0.0625f);
        notes[0][n++] = new MusicNote(1, 0.0625f);
        notes[0][n++] = new MusicNote(2, 0.125f);
        notes[0][n++] = new MusicNote(2, 0.125f);
        notes[0][n++] = new MusicNote(5, 0.125f);
        notes[0][n++] = new MusicNote(4, 0.125f);
        notes[0][n++] = new MusicNote(3, 0.5f);


        notes[1] = new MusicNote[42];

        notes[1][0] = new MusicNote(1, 0.25f);
        notes[1][1] = new MusicNote(1, 0.25f);
        notes[1][2] = new MusicNote(2, 0.25f);
        notes[1][3] = new MusicNote(2, 0.25f);
        notes[1][4] = new MusicNote(3, 0.25f);
        notes[1][5] = new MusicNote(3, 0.25f);
        notes[1][6] = new MusicNote(4, 0.5f);

        notes[1][7] = new MusicNote(5, 0.5f);
        notes[1][8] = new MusicNote(5, 0.5f);
        notes[1][9] = new MusicNote(6, 0.5f);
        notes[1][10] = new MusicNote(6, 0.5f);
        notes[1][11] = new MusicNote(7, 0.25f);
        notes[1][12] = new MusicNote(7, 0.25f);
        notes[1][13] = new MusicNote(8, 0.5f);

        notes[1][14] = new MusicNote(2, 0.5f);
        notes[1][15] = new MusicNote(2, 0.5f);
        notes[1][16] = new MusicNote(5, 0.5f);
        notes[1][17] = new MusicNote(5, 0.5f);
        notes[1][18] = new MusicNote(6, 0.5f);
        notes[1][19] = new MusicNote(6, 0.5f);
        notes[1][20] = new MusicNote(7, 0.25f);

        notes[1][21] = new MusicNote(2, 0.5f);
        notes[1][22] = new MusicNote(2, 0.5f);
        notes[1][23] = new MusicNote(5, 0.5f);
        notes[1][24] = new MusicNote(5, 0.5f);
        notes[1][25] = new MusicNote(6, 0.5f);
        notes[1][26] = new MusicNote(6, 0.5f);
        notes[1][27] = new MusicNote(7, 0.25f);


        notes[1][28] = new MusicNote(1, 0.25f);
        notes[1][29] = new MusicNote(1, 0.25f);
        notes[1][30] = new MusicNote(2, 0.25f);
        notes[1][31] = new MusicNote(2, 0.25f);
        notes[1][32] = new MusicNote(3, 0.25f);
        notes[1][33] = new MusicNote(3, 0.25f);
        notes[1][34] = new MusicNote(4, 0.5f);

        notes[1][35] = new MusicNote(5, 0.5f);
        notes[1][36] = new MusicNote(5, 0.5f);
        notes[1][37] = new MusicNote(6, 0.5f);
        notes[1][38] = new MusicNote(6, 0.5f);
        notes[1][39] = new MusicNote(7, 0.25f);
        notes[1][40] = new MusicNote(7, 0.25f);
        notes[1][41] = new MusicNote(8, 0.5f);

        int[][] availableSource = CheckNotesAndCreateAudioSources();

        // Adds two more sources for notes 2 and 5 of melody 0, on top of the counted runs.
        availableSource[0][1] += 2;
        availableSource[0][4] += 2;
        soundfiles = new AudioSource[availableSource.Length][][];

        for (int music = 0; music < availableSource.Length; music++)
        {
            soundfiles[music] = new AudioSource[availableSource[music].Length][];

            for (int note = 0; note < availableSource[music].Length; note++)
            {
                int sourceLength = availableSource[music][note];
                soundfiles[music][note] = new AudioSource[sourceLength];

                for (int i = 0; i < sourceLength; i++)
                {
                    // Each source is added to this GameObject and given the same clip the sound
                    // manager uses for that note. For melody 1, note 3 (index 2), the clip is
                    // SFXSounds[54 + 2 + 1] = 57, matching sfxsource[57] in PlaySound.
                    soundfiles[music][note][i] =
                        gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
                    soundfiles[music][note][i].playOnAwake = false;
                    soundfiles[music][note][i].clip =
                        SharedManager.SoundManager.SFXSounds[startMelody[music] + note + 1];
                }
            }
        }

        // Title path: starts 1000 units above the centre, stops at the centre, then leaves 1000
        // units below, keeping its own z.
        firstPos = new Vector3(0, 1000, songNameTextTransform.position.z);
        delayPos = new Vector3(0, 0, songNameTextTransform.position.z);
        finalPos = new Vector3(0, -1000, songNameTextTransform.position.z);

        settings = new ActionSetting(1,
                        end: AnimatorEndAct.Nothing,
                        ev: SongNameIsInScene);
        // Stops Unity from calling Update until the component is enabled again.
        enabled = false;
    }

    /// <summary>
    /// Returns, for each melody and note, how many extra sources to create: at least 1, or the
    /// longest run of consecutive repeats of that note. met counts repeats after the first, so
    /// melody 0 opens with seven 1s, met reaches 6 on the seventh, and when the 2 arrives slot 0
    /// becomes max(1, 6) = 6.
    /// </summary>
    private int[][] CheckNotesAndCreateAudioSources()
    {
        int[][] availableSource = new int[notes.Length][];

        for (int notesIndex = 0; notesIndex < notes.Length; notesIndex++)
        {
            if (notesIndex == 0)
            {
                availableSource[notesIndex] = new int[5];
            }
            else
            {
                availableSource[notesIndex] = new int[8];
            }

            for (int k = 0; k < availableSource[notesIndex].Length; k++)
            {
                availableSource[notesIndex][k] = 1;
            }

            int lastVal = -1;
            int met = 0;
            for (int i = 0; i < notes[notesIndex].Length; i++)
            {
                if (notes[notesIndex][i].noteIndex == lastVal)
                {
                    met++;
                }
                else
                {
                    // Skips the update on the first note, where lastVal is still -1 and would
                    // index slot -2.
                    if (lastVal != -1)
                    {
                        availableSource[notesIndex][lastVal - 1] =
                            Mathf.Max(availableSource[notesIndex][lastVal - 1], met);
                    }
                    met = 0;
                }
                lastVal = notes[notesIndex][i].noteIndex;
            }
        }

        return availableSource;
    }

    /// <summary>
    /// Base sound index for each melody: note n of melody m plays sound startMelody[m] + n.
    /// </summary>
    private readonly int[] startMelody = new[] { 19, 54 };
    private readonly string[] songNames = new[]{"Jingle Bells", "Twinkles"};
    private Vector3 firstPos;
    private Vector3 delayPos;
    private Vector3 finalPos;
    private ActionSetting settings;

    /// <summary>
    /// Current spawn interval in seconds; Update recomputes it from the star speed while the speed
    /// ramps.
    /// </summary>
    private float delay = 0.45f;

    /// <summary>
    /// Called by the title animator. The first Ended event, at the centre, sends the title on
    /// toward finalPos over 0.6 seconds. The second parks it off screen and clears songNameComming,
    /// which lets Update resume.
    /// </summary>
    private void SongNameIsInScene(System.Object sender, AnimatorEvent ev)
    {
        if (ev == AnimatorEvent.Ended)
        {
            if (!isSongNameInScene)
            {
                isSongNameInScene = true;
                songNameAnimator.MovePosTo(finalPos, 0.6f, settings);
            }
            else
            {
                songNameTextTransform.position = new Vector3(-1000, 0, songNameTextTransform.position.z);
                songNameComming = false;
            }
        }
    }

    /// <summary>
    /// Plays one of three sounds chosen by the fault count: 0 faults gives 3 and sound 47, and 2
    /// faults give 1 and sound 49. Other counts play nothing.
    /// </summary>
    public void FalseNote()
    {
        if (faults <= 2 && faults >= 0)
        {
            int answerIndex = 3 - faults;

            SharedManager.SoundManager.PlaySFXSound(50 - answerIndex);
        }
    }

    /// <summary>
    /// The shared star pool is split into one block of StarsPoolSize entries per StarType. With a
    /// pool size of 10, type 2 searches indices 20 to 29. Returns null when every star in the block
    /// is enabled.
    /// </summary>
    private SoundStar FirstAvailableStar(StarType type)
    {
        int startIndex = (int)type * Settings.Main.StarsPoolSize;
        for (int i = startIndex; i < startIndex + Settings.Main.StarsPoolSize; i++)
        {
            if (!Gameplay.Main.stars[i].enabled)
            {
                return Gameplay.Main.stars[i];
            }
        }

        return null;
    }

    private int[] bombsPlace;
    private float time;
    private float increaseSpeedTime;
    private float increaseSpeedAmount;
    private float increaseSpeedDuration;
    /// <summary>
    /// Speed at the start of the current ramp; the ramp adds to this value, not to the live speed.
    /// </summary>
    private float lastSpeed;
    private bool isSongNameInScene;
    private bool increaseSpeed;
    private int lineIndex;
    private int starCount;
    private int musicTurn;
    private int lastMelodyIndex;
    private int melodyIndex;
    private int lastBombSentIndex;
    private bool songNameComming;

    /// <summary>
    /// True while any star is enabled or any flying score is still active.
    /// </summary>
    private bool IsAnyActiveStar
    {
        get
        {
            foreach (var star in Gameplay.Main.stars)
            {
                if (star.enabled)
                {
                    return true;
                }
            }

            foreach (var score in Gameplay.Main.flyingScores)
            {
                if (score.IsActive)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Unless forced, the call is ignored while a ramp is already running. Speed is first put back
    /// to lastSpeed so the ramp starts from a known base.
    /// </summary>
    private void IncreaseSpeedTo(float targetSpeed, float duration, bool isForce)
    {
        if (!isForce && increaseSpeed)
        {
            return;
        }
        SoundStar.Speed = lastSpeed;
        increaseSpeedAmount = targetSpeed - SoundStar.Speed;
        increaseSpeedDuration = duration;
        increaseSpeedTime = 0;
        increaseSpeed = true;
    }


    public override void Update()
    {
        // Stops all spawning and end checks until the title animation has finished.
        if (Gameplay.Main.Paused || songNameComming)
        {
            return;
        }

        if (increaseSpeed)
        {
            increaseSpeedTime += Time.deltaTime;
            float speedAmount = 0;
            if (increaseSpeedTime >= increaseSpeedDuration)
            {
                speedAmount = increaseSpeedAmount;
                increaseSpeed = false;
            } else
            {
                // Linear ramp: from lastSpeed 4 toward 5 over 3 seconds, speed is 4.5 after 1.5
                // seconds.
                speedAmount = increaseSpeedTime / increaseSpeedDuration * increaseSpeedAmount;
            }
            SoundStar.Speed = lastSpeed + speedAmount;
            // The interval shrinks in inverse proportion to speed. With StartSpeed 4, Delay 0.5
            // and speed 5, delay becomes 0.4.
            delay = StartSpeed / SoundStar.Speed * Delay;
        }

        if (ContinueMinigame)
        {
            // With fewer than three stars on screen, the timer runs 1.5 times faster, so gaps fill
            // sooner.
            if (SoundStar.InSceneStars < 3)
            {
                time += Time.deltaTime * 1.5f;
            }
            else
            {
                time += Time.deltaTime;
            }

            if (time > delay)
            {
                bool sendBomb = false;
                for (int i = 0; i < bombsPlace.Length; i++)
                {
                    // A bomb does not advance melodyIndex, so on the next tick the same index
                    // comes up again. lastBombSentIndex then lets the star through, and duplicate
                    // bomb positions produce a single bomb.
                    if (melodyIndex == bombsPlace[i] && melodyIndex != lastBombSentIndex)
                    {
                        lastBombSentIndex = melodyIndex;
                        sendBomb = true;
                        break;
                    }
                }

                time = 0;
                if (sendBomb)
                {
                    SendBomb();
                }
                else
                {
                    SendStar();
                }
            }
        }
        else if (UserWins)
        {
            // After a win, finishing waits until no creature is left on screen.
            if (!GameplayFlow.Main.IsAnyCreatureInSceneStarsMinigame)
            {



                FinishMinigame();
                LeaderboardManager.main.ReportElement(
                    LeaderboardIDMap.AllStars, GameController.Main.hud.scoreboard.CurrentLevelScore);
            }
        }
        else
        {
            // After a loss, stars are stopped and removed at once instead of waiting.
            SoundStar.Speed = 0;
            GameplayFlow.Main.DieAllSoundStars();



            FinishMinigame();
            LeaderboardManager.main.ReportElement(
                LeaderboardIDMap.AllStars, GameController.Main.hud.scoreboard.CurrentLevelScore);
        }
    }

    private int cycles;
    /// <summary>
    /// Places the first disabled bomb on the current line. If every bomb is in use, no bomb
    /// appears, but the spawn timer has still been reset.
    /// </summary>
    void SendBomb()
    {
        foreach (var bomb in Gameplay.Main.soundBomb)
        {
            if (!bomb.enabled)
            {
                bomb.SetNewRandomSetting(lineIndex);
                break;
            }
        }
    }

    void SendStar()
    {
        ItemSended++;

        // The star type only picks which pool block is searched, from 0 to 2.
        StarType starType = (StarType)Random.Range(0, 3);

        SoundStar tempStar = FirstAvailableStar(starType);
        // Without a free star, melodyIndex stays put, so the same note is tried again on the next
        // spawn.
        if (tempStar != null)
        {
            starCount++;

            /* Find the line of star */
            if (notes[musicTurn][melodyIndex].noteIndex !=
                notes[musicTurn][lastMelodyIndex].noteIndex)
            {
                lineIndex++;
                if (lineIndex == 3)
                {
                    lineIndex = 0;
                }
            }

            lastMelodyIndex = melodyIndex;

            // The first star of a round gets the tutorial hand, which PlayNextMelody later
            // deactivates.
            if (starCount == 1)
            {
                GameController.Main.hand.FollowAndTap(tempStar.myTransform);
            }

            tempStar.SetNewRandomSetting(lineIndex, 1,
                                         notes[musicTurn][melodyIndex].noteIndex);

            DealWithMelodies();
        }
    }

    /// <summary>
    /// Advances to the next note. At the end of the table it wraps to 0 and counts a cycle. It also
    /// sets the timer to -2, which adds two seconds before the next spawn (less while fewer than
    /// three stars are on screen), and forces a three-second ramp up by IncreaseSpeedPerCycleAmount
    /// from the current speed. It then picks new bomb positions.
    /// </summary>
    void DealWithMelodies()
    {
        melodyIndex++;
        if (melodyIndex == notes[musicTurn].Length)
        {
            cycles++;

            time = -2;

            melodyIndex = 0;
            lastSpeed = SoundStar.Speed;
            IncreaseSpeedTo(SoundStar.Speed + IncreaseSpeedPerCycleAmount, 3, true);

            SetBombsInSong();
        }
    }

    public override void OnScreenTouchEvent(TouchEvent e, TouchData t)
    {
    }

    protected override void _Reset()
    {
        SoundStar.InSceneStars = 0;
        // Alternates between the two melodies. Because musicTurn starts at 0, the first reset
        // plays melody 1.
        musicTurn++;
        if (musicTurn == 2)
        {
            musicTurn = 0;
        }

        // Sets the item target for this level to the melody length times (Level / 2 + 2), using
        // integer division. For melody 0 at Level 3 that is 51 * (1 + 2) = 153.
        minimumItem[Level] = notes[musicTurn].Length * (Level / 2 + 2);
        SetBombsInSong();
        songNameComming = true;
        delay = Delay;

        lastSpeed = SoundStar.Speed = StartSpeed;

        time = 0;
        lineIndex = melodyIndex = lastMelodyIndex = starCount = cycles = 0;

        songNameText.text = songNames[musicTurn];
        isSongNameInScene = false;
        songNameTextTransform.position = firstPos;
        songNameAnimator.MovePosTo(delayPos, settings);



    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so the count runs from MinBombsPerCycle to
    /// MaxBombPerCycle inclusive. Positions run from 5 to the last note, so the first five notes
    /// never get a bomb, and positions may repeat.
    /// </summary>
    private void SetBombsInSong()
    {
        int count = Random.Range(MinBombsPerCycle, MaxBombPerCycle + 1);

        bombsPlace = new int[count];
        // Reset to -1 so that any position, including the one that held the last bomb, can fire
        // again in the new pass.
        lastBombSentIndex = -1;

        for (int i = 0; i < count; i++)
        {
            bombsPlace[i] = Random.Range(5, notes[musicTurn].Length);
        }
    }

    public void PlayNextMelody(int noteIndex)
    {
        if (GameController.Main.hand.enabled)
        {
            GameController.Main.hand.Deactivate();
        }

        // This branch uses 19 as the fixed base instead of startMelody.
        if (musicTurn == -1)
        {

            if (SharedManager.SoundManager.sfxsource[19 + noteIndex].isPlaying)
            {
                Debug.Log("double use");
            }
            SharedManager.SoundManager.PlaySFXSound(19 + noteIndex);
        }
        else
        {
            PlaySound(musicTurn, noteIndex);
        }
    }

    /// <summary>
    /// Plays the note on the sound manager's shared source when that source is idle. Otherwise it
    /// uses the first idle source in this note's pool, at index noteIndex - 1. When every pool copy
    /// is busy as well, it calls the shared source again.
    /// </summary>
    private void PlaySound(int musicTurn, int noteIndex)
    {
        if (!SharedManager.SoundManager.sfxsource[startMelody[musicTurn] + noteIndex].isPlaying)
        {
            SharedManager.SoundManager.PlaySFXSound(startMelody[musicTurn] + noteIndex);
        }
        else
        {
            bool played = false;

            for (int i = 0; i < soundfiles[musicTurn][noteIndex - 1].Length; i++)
            {
                if (!soundfiles[musicTurn][noteIndex - 1][i].isPlaying)
                {
                    played = true;
                    soundfiles[musicTurn][noteIndex - 1][i].Play();
                    break;
                }
            }

            if (!played)
            {
                SharedManager.SoundManager.PlaySFXSound(startMelody[musicTurn] + noteIndex);
            }
        }
    }

    /// <summary>
    /// Sets faults to 3, as if every chance were used, before calling ChancesFinished.
    /// </summary>
    public void Boom()
    {
        faults = 3;
        ChancesFinished();
    }
}

/// <summary>
/// One entry of a melody table. noteIndex chooses the sound, the line change and the source pool.
/// </summary>
public struct MusicNote
{
    public int noteIndex;
    public float duration;

    public MusicNote(int noteIndex, float duration)
    {
        this.noteIndex = noteIndex;
        this.duration = duration;
    }
}
