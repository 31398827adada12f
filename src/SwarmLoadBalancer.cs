/*
 * Splits the manager's swarms into partitions whose total member count stays within a cap, and
 * hands out one partition per call in turn. This way each swarm's dependency cycle runs only every
 * few frames. The manager's swarm-change notification triggers repartitioning. That work is
 * deferred through a coroutine until the balancer is enabled, and partitionQueued keeps a second
 * coroutine from starting meanwhile. While the balancer is disabled, each fetch returns the
 * manager's full swarm list.
 */
using System.Collections;
using System.Collections.Generic;

public class SwarmLoadBalancer
{
    /// <summary>
    /// Round-robin cursor into partitions.
    /// </summary>
    private int nextCyclingPartitionIndex;
    private bool partitionQueued;

    private readonly List<List<Swarm>> partitions = new List<List<Swarm>>();
    
    public SwarmLoadBalancer(SwarmManager linkedSwarmManager, int maxMemberCalculationsPerCycle, bool startEnabled = true)
    {
        EnableLoadBalancer = startEnabled;

        LinkedSwarmManager = linkedSwarmManager;
        LinkedSwarmManager.NotifySwarmsChange += UpdateSwarmPartitioning;

        MaxMemberCalculationsPerCycle = maxMemberCalculationsPerCycle;
    }

    public bool EnableLoadBalancer { get; set; }

    public SwarmManager LinkedSwarmManager { get; private set; }

    public int MaxMemberCalculationsPerCycle { get; set; }

    public int NextCyclingPartitionIndex
    {
        get { return nextCyclingPartitionIndex; }
        private set
        {
            nextCyclingPartitionIndex = value;

            // Wraps to 0 after the last partition; with no partitions the limit is -1, so any
            // value resets to 0.
            if (nextCyclingPartitionIndex > partitions.Count - 1)
                nextCyclingPartitionIndex = 0;
        }
    }

    public List<Swarm> FetchNextCyclingPartition()
    {
        if (!EnableLoadBalancer)
            return LinkedSwarmManager.Swarms;

        if (partitions.Count <= 0)
            return new List<Swarm>(0);

        List<Swarm> nextCyclingPartition = partitions[NextCyclingPartitionIndex];
        NextCyclingPartitionIndex++;

        return nextCyclingPartition;
    }

    public void UpdateSwarmPartitioning()
    {
        if(partitionQueued)
            return;

        // The coroutine is run on the manager because coroutines need a MonoBehaviour to host
        // them.
        LinkedSwarmManager.StartCoroutine(QueuePartitioning());
    }

    private IEnumerator QueuePartitioning()
    {
        partitionQueued = true;

        // Waits one frame at a time while the balancer is disabled.
        while (!EnableLoadBalancer)
            yield return 0;
        
        PartitionSwarms();

        partitionQueued = false;
    }

    public void PartitionSwarms()
    {
        // First-fit packing: each swarm goes into the first partition with room, otherwise into a
        // new one. Example with a cap of 100 and swarms of 60, 30 and 50 members: 60 opens
        // partition 0, and 30 fits there to make 90. Adding 50 would make 140, so it opens
        // partition 1.
        partitions.Clear();

        int swarmsCount = LinkedSwarmManager.Swarms.Count;

        if (swarmsCount == 0)
            return;

        // Add the first swarm to its own partition // 

        var checkedSwarms = 0;

        partitions.Add(new List<Swarm>());
        // The first swarm opens a partition whatever its size.
        partitions[0].Add(LinkedSwarmManager.Swarms[0]);
        checkedSwarms++;

        int initialSwarmsIndex = 1;

        // Load balance the rest of the swarms, starting from the second swarm in the list //

        while (checkedSwarms < swarmsCount)
        {
            Swarm currentSwarm = LinkedSwarmManager.Swarms[initialSwarmsIndex];
            int currentSwarmMemberCount = currentSwarm.MemberCount();

            int currentPartitionsCount = partitions.Count;

            int checkedSwarmsAtStart = checkedSwarms;

            for (var i = 0; i < currentPartitionsCount; i++)
            {
                if (NumberOfMembersInPartition(i) + currentSwarmMemberCount <= MaxMemberCalculationsPerCycle)
                {
                    partitions[i].Add(currentSwarm);
                    checkedSwarms++;
                    break;
                }
            }

            // No partition had room, which also happens when the swarm alone exceeds the cap, so
            // it gets a partition of its own.
            if (checkedSwarms == checkedSwarmsAtStart)
            {
                List<Swarm> newPartition = new List<Swarm>();
                newPartition.Add(currentSwarm);

                partitions.Add(newPartition);
                checkedSwarms++;
            }

            initialSwarmsIndex++;
        }
        NextCyclingPartitionIndex = NextCyclingPartitionIndex; // to reset NextCyclingPartition if it exceeds the number of partitions //
    }

    private int NumberOfMembersInPartition(int partitionIndex)
    {
        // An out-of-range index returns -1.
        if (partitionIndex < 0 || partitionIndex > partitions.Count - 1)
            return -1;

        List<Swarm> partition = partitions[partitionIndex];

        var numberOfMembers = 0;
        int numberOfSwarms = partition.Count;
        
        for (var i = 0; i < numberOfSwarms; i++)
            numberOfMembers += partitions[partitionIndex][i].MemberCount();

        return numberOfMembers;
    }
}
