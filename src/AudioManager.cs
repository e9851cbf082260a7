using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;

namespace MotoJump
{
    public static class AudioManager
    {
        static Dictionary<SoundEffects, SoundEffectInstance> soundFxLibrary;
        static Dictionary<AmbientAudio, SoundEffectInstance> ambeintAudioLibrary;
        static ContentManager content;
        static bool enabled;

        public static bool Enabled
        {
            get { return AudioManager.enabled; }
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
        public static void Intialise(IServiceProvider service)
        {
            soundFxLibrary = new Dictionary<SoundEffects, SoundEffectInstance>();
            ambeintAudioLibrary = new Dictionary<AmbientAudio, SoundEffectInstance>();
            content = new ContentManager(service, "Content");

            SoundEffect tempSfx = content.Load<SoundEffect>(@"Audio\Busy intersection traffic");
            SoundEffectInstance tempInst = tempSfx.CreateInstance();
            tempInst.IsLooped = true;
            tempInst.Volume = 0.5f;

            tempSfx = content.Load<SoundEffect>(@"Audio\wind-busy-loop-short");
            SoundEffectInstance tempInst1 = tempSfx.CreateInstance();
            tempInst1.IsLooped = true;
            tempInst1.Volume = 1f;

            tempSfx = content.Load<SoundEffect>(@"Audio\Harley Davidson Idle Loop");
            SoundEffectInstance tempInst2 = tempSfx.CreateInstance();
            tempInst2.IsLooped = true;
            tempInst2.Volume = 0.2f;

            tempSfx = content.Load<SoundEffect>(@"Audio\Harley Davidson Loop RPM 3000");
            SoundEffectInstance tempInst3 = tempSfx.CreateInstance();
            tempInst3.IsLooped = true;
            tempInst3.Volume = 0.2f;

            tempSfx = content.Load<SoundEffect>(@"Audio\tyre screech 01");
            SoundEffectInstance tempInst4 = tempSfx.CreateInstance();
            tempInst4.Volume = 0.2f;
            soundFxLibrary.Add(SoundEffects.TyreScreech01, tempInst4);

            tempSfx = content.Load<SoundEffect>(@"Audio\tyre screech 02");
            tempInst4 = tempSfx.CreateInstance();
            tempInst4.Volume = 0.2f;
            soundFxLibrary.Add(SoundEffects.TyreScreech02, tempInst4);

            tempSfx = content.Load<SoundEffect>(@"Audio\tyre screech 03");
            tempInst4 = tempSfx.CreateInstance();
            tempInst4.Volume = 0.2f;
            soundFxLibrary.Add(SoundEffects.TyreScreech03, tempInst4);

            tempSfx = content.Load<SoundEffect>(@"Audio\tyre screech 04");
            tempInst4 = tempSfx.CreateInstance();
            tempInst4.Volume = 0.2f;
            soundFxLibrary.Add(SoundEffects.TyreScreech04, tempInst4);

            tempSfx = content.Load<SoundEffect>(@"Audio\EXPLOSION CAR VEHICLE 01");
            tempInst4 = tempSfx.CreateInstance();
            tempInst4.Volume = 0.2f;
            soundFxLibrary.Add(SoundEffects.Explosion, tempInst4);

            ambeintAudioLibrary.Add(AmbientAudio.BikeIdle, tempInst2);
            ambeintAudioLibrary.Add(AmbientAudio.BikeIdle3000, tempInst3);
            ambeintAudioLibrary.Add(AmbientAudio.Traffic, tempInst);
            ambeintAudioLibrary.Add(AmbientAudio.Wind, tempInst1);

            enabled = true;
        }

        public static void PlaySoundEffect(SoundEffects effect)
        {
            if (enabled)
            {
                soundFxLibrary[effect].Play();
            }
        }

        public static void PlayAmbientSound(AmbientAudio sound)
        {
            if (enabled)
            {
                if (sound == AmbientAudio.All)
                {
                    foreach (SoundEffectInstance instance in ambeintAudioLibrary.Values)
                    {
                        instance.Play();
                    }
                }
                else
                {
                    ambeintAudioLibrary[sound].Play();
                }
            }
        }

        public static void StopAmbientSound(AmbientAudio sound)
        {
            if (sound == AmbientAudio.All)
            {
                foreach (SoundEffectInstance instance in ambeintAudioLibrary.Values)
                {
                    if (instance != null)
                    {
                        if (instance.State != SoundState.Stopped)
                        {
                            instance.Stop();
                        }
                    }
                }
            }
            else
            {
                SoundEffectInstance instance = ambeintAudioLibrary[sound];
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
            soundFxLibrary.Clear();
            ambeintAudioLibrary.Clear();
            content.Unload();
        }
    }
}
