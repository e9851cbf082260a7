/*
 * Loads a fixed set of audio clips once into two enum-keyed tables of SoundEffectInstance objects
 * (four looping ambient tracks and five one-shot effects) and plays or stops them on request,
 * gated by a shared enabled flag. Initialise has to run before any other member, because every
 * other method uses the dictionaries and the ContentManager it creates. Switching Enabled at once
 * stops or restarts all ambient loops, while one-shot effects are simply skipped while disabled.
 * Unload empties both tables and releases the loaded content but leaves the enabled flag as it
 * was.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;

namespace MotoJump
{
    public static class AudioManager
    {
        /// <summary>
        /// Each key maps to one reusable instance created in Initialise, so a given effect is
        /// always played through the same instance.
        /// </summary>
        static Dictionary<SoundEffects, SoundEffectInstance> soundFxLibrary;
        /// <summary>
        /// AmbientAudio.All is never stored here; it is only a selector understood by
        /// PlayAmbientSound and StopAmbientSound.
        /// </summary>
        static Dictionary<AmbientAudio, SoundEffectInstance> ambientAudioLibrary;
        static ContentManager content;
        /// <summary>
        /// False until Initialise sets it; both play methods check it, but StopAmbientSound does
        /// not, so loops can be stopped while disabled.
        /// </summary>
        static bool enabled;

        public static bool Enabled
        {
            get { return AudioManager.enabled; }
            // The field is assigned before acting because PlayAmbientSound checks it; reversing
            // the order would keep the loops silent when re-enabling. The setter acts even if the
            // value is unchanged.
            set
            {
                AudioManager.enabled = value;

                if (value == false)
                {
                    StopAmbientSound(AmbientAudio.All);
                }
                else
                {
                    PlayAmbientSound(AmbientAudio.All);
                }
            }
        }
        public static void Initialise(IServiceProvider service)
        {
            soundFxLibrary = new Dictionary<SoundEffects, SoundEffectInstance>();
            ambientAudioLibrary = new Dictionary<AmbientAudio, SoundEffectInstance>();
            // A private ContentManager rooted at "Content", so that Unload releases only the audio
            // loaded here.
            content = new ContentManager(service, "Content");

            // Ambient instances are built first and added to their table only at the end; volumes
            // are 0.5 for traffic, 1 for wind and 0.2 for both bike loops.
            SoundEffect sound = content.Load<SoundEffect>(@"Audio\Busy intersection traffic");
            SoundEffectInstance trafficLoop = sound.CreateInstance();
            trafficLoop.IsLooped = true;
            trafficLoop.Volume = 0.5f;

            sound = content.Load<SoundEffect>(@"Audio\wind-busy-loop-short");
            SoundEffectInstance windLoop = sound.CreateInstance();
            windLoop.IsLooped = true;
            windLoop.Volume = 1f;

            sound = content.Load<SoundEffect>(@"Audio\Harley Davidson Idle Loop");
            SoundEffectInstance bikeIdleLoop = sound.CreateInstance();
            bikeIdleLoop.IsLooped = true;
            bikeIdleLoop.Volume = 0.2f;

            sound = content.Load<SoundEffect>(@"Audio\Harley Davidson Loop RPM 3000");
            SoundEffectInstance bikeIdle3000Loop = sound.CreateInstance();
            bikeIdle3000Loop.IsLooped = true;
            bikeIdle3000Loop.Volume = 0.2f;

            // One-shot effects are left unlooped and all play at 0.2 volume.
            sound = content.Load<SoundEffect>(@"Audio\tyre screech 01");
            SoundEffectInstance soundFx = sound.CreateInstance();
            soundFx.Volume = 0.2f;
            soundFxLibrary.Add(SoundEffects.TyreScreech01, soundFx);

            sound = content.Load<SoundEffect>(@"Audio\tyre screech 02");
            soundFx = sound.CreateInstance();
            soundFx.Volume = 0.2f;
            soundFxLibrary.Add(SoundEffects.TyreScreech02, soundFx);

            sound = content.Load<SoundEffect>(@"Audio\tyre screech 03");
            soundFx = sound.CreateInstance();
            soundFx.Volume = 0.2f;
            soundFxLibrary.Add(SoundEffects.TyreScreech03, soundFx);

            sound = content.Load<SoundEffect>(@"Audio\tyre screech 04");
            soundFx = sound.CreateInstance();
            soundFx.Volume = 0.2f;
            soundFxLibrary.Add(SoundEffects.TyreScreech04, soundFx);

            sound = content.Load<SoundEffect>(@"Audio\EXPLOSION CAR VEHICLE 01");
            soundFx = sound.CreateInstance();
            soundFx.Volume = 0.2f;
            soundFxLibrary.Add(SoundEffects.Explosion, soundFx);

            // Dictionary.Add throws on a repeated key, so each enum value can be registered only
            // once.
            ambientAudioLibrary.Add(AmbientAudio.BikeIdle, bikeIdleLoop);
            ambientAudioLibrary.Add(AmbientAudio.BikeIdle3000, bikeIdle3000Loop);
            ambientAudioLibrary.Add(AmbientAudio.Traffic, trafficLoop);
            ambientAudioLibrary.Add(AmbientAudio.Wind, windLoop);

            // Sets the field rather than the property, so no ambient loop starts here; a caller
            // must request it with PlayAmbientSound.
            enabled = true;
        }

        public static void PlaySoundEffect(SoundEffects effect)
        {
            if (enabled)
            {
                // Every SoundEffects value is registered in Initialise, so any enum member has an
                // instance to look up.
                soundFxLibrary[effect].Play();
            }
        }

        public static void PlayAmbientSound(AmbientAudio sound)
        {
            if (enabled)
            {
                // All starts every stored loop at once, including both bike engine loops together.
                if (sound == AmbientAudio.All)
                {
                    foreach (SoundEffectInstance instance in ambientAudioLibrary.Values)
                    {
                        instance.Play();
                    }
                }
                else
                {
                    ambientAudioLibrary[sound].Play();
                }
            }
        }

        public static void StopAmbientSound(AmbientAudio sound)
        {
            if (sound == AmbientAudio.All)
            {
                foreach (SoundEffectInstance instance in ambientAudioLibrary.Values)
                {
                    if (instance != null)
                    {
                        // Skips instances that are already stopped and so calls Stop only on
                        // playing or paused ones.
                        if (instance.State != SoundState.Stopped)
                        {
                            instance.Stop();
                        }
                    }
                }
            }
            else
            {
                SoundEffectInstance instance = ambientAudioLibrary[sound];
                if (instance != null)
                {
                    if (instance.State != SoundState.Stopped)
                    {
                        instance.Stop();
                    }
                }
            }
        }

        public static void Unload()
        {
            // Tables are cleared before content.Unload disposes the assets the instances were
            // created from.
            soundFxLibrary.Clear();
            ambientAudioLibrary.Clear();
            content.Unload();
        }
    }
}
