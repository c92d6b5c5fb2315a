using System.IO;
using System.Collections.Generic;
using System.Linq;

public class GameActionObjectBase
{
    protected GameActionObjectBase()
    {
    }
}

/// <summary>
/// Abstract class for representations of game actions logic that happens
/// when an object is 'triggered'
/// </summary>
public abstract class GameAction : GameActionObjectBase
{
    protected const int VERSION_UNKNOWN = -1;

    /// <summary>
    /// This is accesed and set by ActionExecutors in the process of doing post-
    /// replay syncing of tile invalidation.
    /// </summary>
    public bool ActionCompleted
    {
        get { return m_actionComplete; }
        protected set { m_actionComplete = value; }
    }

    public bool VisualActionCompleted
    {
        get { return m_visualActionComplete; }
        protected set { m_visualActionComplete = value; }
    }

    private bool m_actionComplete;
    private bool m_visualActionComplete;

    internal readonly uint CRCExactActionTypeName;

    /// <summary>
    /// The reader is not read here; derived constructors read their own fields.
    /// </summary>
    protected GameAction( int serializerVersion, int turnSaveVersion, BinaryReader reader )
    {
        m_actionComplete = false;
        m_visualActionComplete = false;

        if( null != reader )
        {
            //Suppress compiler warnings about unused variables (version, reader/writer variables)
        }
        // The checksum comes from the runtime type name, so renaming a subclass changes this
        // value.
        CRCExactActionTypeName = CRCGen.CRCFromCaseSensitiveString( GetType().Name );
    }

    /// <summary>
    /// Performs the logical part of an action, which is important to game state.
    /// Returns an array of tilesIds that need updating after.
    /// </summary>
    public abstract int[] PerformLogicalAction();

    /// <summary>
    /// Undoes the logical part of an action.
    /// </summary>
    public abstract void UndoLogicalAction();

    /// <summary>
    /// Performs just the facing part of an action - graphics, animation, etc.
    /// This method can be used to sync the model state for a game but hide all the pretty
    /// things in it.
    /// The interface has no guarantee this method won't ever do logic, though, so
    /// DO NOT ASSUME IT WON'T.
    /// </summary>
    public virtual void PerformVisualAction() { VisualActionCompleted = true; }

    /// <summary>
    /// Undoes the visual part of an action.
    /// 
    /// It may be difficult/impossible to force these out of sync elsewhere, but
    /// to be nice, you should do that in this function - but, full disclosure,
    /// we might upgrade this to bad behavior & may not be guaranteed, and it's
    /// reccommended to just be sure you get it right :).
    /// </summary>
    public virtual void UndoVisualAction() { VisualActionCompleted = false; }

    /// <summary>
    /// No entities by default; subclasses override to report the ones they touch.
    /// </summary>
    public virtual IEnumerable<int> GetEffectedBaseEntities()
    {
        return Enumerable.Empty<int>();
    }

    //////////////////////////////////////////////////
    //                SERIALIZATION                 //
    public virtual void WriteToStream( BinaryWriter writer ) {}
}
