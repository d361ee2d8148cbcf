using game;
using Interactable;
using UnityEngine;
using Xunit;

public class WorkerLoopTests : GameTest
{
    [Fact]
    public void W2_a_click_sends_the_worker_who_brings_the_income_home()
    {
        Level();
        var worker = Worker<Worker>(Vector3.zero);
        var tree = MakeObject("tree", new Vector3(8f, 0.5f), State("tree", 2f, new ResourceList {{Wood, 5}}),
            State("stump", 10f));
        Play(1.5f);
        Assert.Equal(typeof(HomeIdleState), StateOf(worker.CharacterController));

        Click(tree);
        Play(1f);
        Assert.Equal(typeof(MovingToWorkState), StateOf(worker.CharacterController));
        Play(3f);
        Assert.Equal(typeof(WorkingState), StateOf(worker.CharacterController));
        Play(5f);

        Assert.Equal(5, Count(Wood));
        Assert.Equal("stump", tree.CurrentStateData.StateName);
        Assert.Equal(typeof(HomeIdleState), StateOf(worker.CharacterController));
        Assert.Equal(worker.HomePoint, worker.CharacterController.CurrentRoadPoint);
    }
}
