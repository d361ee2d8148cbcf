namespace game
{
    /// <summary>
    /// The two speeds that IWorker.SetSpeedMode switches between.
    /// </summary>
    public enum WorkerSpeedMode
    {
        RUN,
        WALK
    }
}
