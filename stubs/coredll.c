/* Stand-in for the device's wave-out volume calls in coredll.dll (see
 * src/SolbeVio/Tiers/VolumeControl.cs); Mono loads it as libcoredll.so. There is no sound
 * device: it keeps the volume DWORD, which starts at full volume. */
#include <stdint.h>

static uint32_t volume = 0xFFFFFFFF;

int waveOutGetVolume(void *hwo, uint32_t *pdwVolume)
{
    *pdwVolume = volume;
    return 0;
}

int waveOutSetVolume(void *hwo, uint32_t dwVolume)
{
    volume = dwVolume;
    return 0;
}
