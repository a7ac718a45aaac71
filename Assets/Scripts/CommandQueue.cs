using System.Collections.Generic;

/// <summary>
/// A command is either a tetra rotation, using targetTetra, or a swipe, using swipeDirection; the
/// swipe constructor leaves targetTetra null.
/// </summary>
public class Command
{
	public CommandType type;
	public Tetra targetTetra;
	public bool rotationHandled;
	public Direction swipeDirection;

	public Command(CommandType type, Tetra targetTetra)
	{
		this.type = type;
		this.targetTetra = targetTetra;
		this.rotationHandled = false;
	}

	public Command(CommandType type, Direction direction)
	{
		this.type = type;
		this.swipeDirection = direction;
	}
}

public class CommandQueue : Queue<Command>
{
	public CommandQueue()
	{
		GameEvents.TetraClicked += HandleTetraClicked;
		GameEvents.EnteredGameState += HandleEnteredGameState;
	}

	/// <summary>
	///  For clicks, enqueue rotation.
	/// </summary>
	private void HandleTetraClicked(Tetra tetra)
	{
		if (!GameStateManager.TetrasMayRotate || WorldScript.instance.playerData.IsGamePaused())
		{
			return;
		}
		// Clicks are ignored unless the queue is empty, so at most one rotation is queued at a
		// time.
		if (tetra.Rotatable && Count == 0)
		{
			EnqueueRotation(tetra);
		}
	}

	/// <summary>
	///  Clear pending commands on game state change... (for now).
	/// </summary>
	private void HandleEnteredGameState(GameState oldState, GameState newState)
	{
		Clear();
	}

	/// <summary>
	/// Return the type of the next command in the queue.
	/// </summary>
	private CommandType NextCommandType()
	{
		return Peek().type;
	}

	/// <summary>
	/// Create an enqueue a rotation command.
	/// </summary>
	private void EnqueueRotation(Tetra tetra)
	{
		Command rotationCommand = new Command(CommandType.ROTATE_TETRA, tetra);
		GameEvents.SignalRotationEnqueued(tetra);
		Enqueue(rotationCommand);
	}

	/// <summary>
	/// Determine if the next command is a rotation.
	/// </summary>
	private bool NextCommandIsRotation()
	{
		return NextCommandType() == CommandType.ROTATE_TETRA;
	}

	/// <summary>
	///  Handle command queue maintenance tasks.
	/// </summary>
	private void TickCommandQueue()
	{
		if (Count == 0)
		{
			return;
		}

		// Register new rotations as pending on their target tetras.
		foreach (Command command in this)
		{
			if (command.type == CommandType.ROTATE_TETRA && !command.rotationHandled)
			{
				command.targetTetra.pendingRotations++;
				command.rotationHandled = true;
			}
		}

		// Prune leading rotations whose tetras have no pending rotations left.
		bool cleaned = false;
		// Only leading rotations are dropped; a rotation with work left blocks everything behind
		// it, keeping order.
		while (!cleaned && Count > 0)
		{
			if (NextCommandIsRotation() && Peek().targetTetra.pendingRotations == 0)
			{
				Dequeue();
			}
			else
			{
				cleaned = true;
			}
		}
	}

	public override string ToString()
	{
		string result = string.Empty;
		foreach (Command command in this)
		{
			result += command.ToString() + " ";
		}
		return "Command queue: " + result;
	}

	/// <summary>
	/// Called once per frame.
	/// </summary>
	public void Update()
	{
		if (WorldScript.instance.playerData.IsGamePaused())
		{
			return;
		}
		TickCommandQueue();
	}
}
