/*
 * Carries the inputs for resyncing one target volume from one source volume: their indexes, the
 * storage center connection to use, and optionally an exact source replay given by its PITC and
 * history indexes. ResyncLunsAsyncProcess reads these through the read-only properties.
 */
using StorageCenterAPI;

namespace ReplayManagerProvider.Processes
{
    class LunResyncInfo
    {
        private uint sourcePitc;
        private uint sourceHistory;
        private uint sourceVolume;
        private uint targetVolume;
        private StorageCenter storageCenter;

        /// <summary>
        /// Leaves the PITC and history indexes at 0, which makes the resync take or pick a replay
        /// from the source volume itself.
        /// </summary>
        public LunResyncInfo(uint sourceIndex, uint targetIndex, StorageCenter sysConn)
            : this(sourceIndex, targetIndex, 0, 0, sysConn)
        {
        }

        public LunResyncInfo(uint sourceIndex, uint targetIndex, uint sourcePitcIndex, uint sourceHistoryIndex, StorageCenter sysConn)
        {
            this.sourceVolume = sourceIndex;
            this.targetVolume = targetIndex;
            this.storageCenter = sysConn;
            this.sourcePitc = sourcePitcIndex;
            this.sourceHistory = sourceHistoryIndex;
        }

        public uint SourceVolumeIndex
        {
            get { return sourceVolume; }
        }

        public uint TargetVolumeIndex
        {
            get { return targetVolume; }
        }

        public StorageCenter StorageCenter
        {
            get { return storageCenter; }
        }

        public uint SourcePitc
        {
            get { return sourcePitc; }
        }

        public uint SourceHistory
        {
            get { return sourceHistory; }
        }
    }
}
