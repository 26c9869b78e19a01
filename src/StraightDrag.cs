////////////////////////////////////////////////////////////
//
// StraightDrag
//
// Only can drag node in exactly horizontal or vertical way. No drifting allow.
//
////////////////////////////////////////////////////////////

using UnityEngine;


public class StraightDrag : GuidedDrag {

    /// <summary>
    /// Farthest the pointer may stray off the movement axis, measured from the segment start; moves
    /// beyond it are ignored.
    /// </summary>
    const float OTHER_VERTEX_LIMIT = 200f;
   

    bool _moveHorizontally;
    bool _negativeMovement;

    public StraightDrag( Button dragNode, GMDragTarget[] dragTargets ) : base(dragNode, dragTargets)
    {
    }
    

    /// <summary>
    /// Deactivates the drag, rewinds to the first segment and resets every target.
    /// </summary>
    public void Close()
    {
        _active = false;
        _currentindex = 0;
        for ( int i=0; i<_dragTargets.Length; ++i )
            _dragTargets[i].Reset();
    }


    /// <summary>
    /// Chooses the dominant axis of the segment from point _currentindex to the next. For example,
    /// from (0,0) to (-50,10) x dominates, so movement is horizontal and negative. It needs at
    /// least _currentindex + 2 points.
    /// </summary>
    protected override void MoveToPosition()
    {
        _currentPoint = _points[_currentindex];
        _nextPoint = _points[_currentindex + 1];
        _currentFollowXVector = _dragTargets[_currentindex]._followXVector;

        _xIncrease = _nextPoint.x - _currentPoint.x;
        _yIncrease = _nextPoint.y - _currentPoint.y;

        _moveHorizontally = ( Mathf.Abs( _xIncrease ) > Mathf.Abs( _yIncrease ) );
        if ( _moveHorizontally )
        {
            _negativeMovement = ( _xIncrease < 0f );
        }
        else
        {
            _negativeMovement = ( _yIncrease < 0f );
        }
    }


    public override void MouseMove( float x, float y )
    {
        if ( !_active )
            return;

        float mainVertex, otherVertex;
        float mainVertexCurrent, otherVertexCurrent, mainVertexTarget;
        if ( _moveHorizontally )
        {
            mainVertex = x;
            otherVertex = y;

            mainVertexCurrent = _currentPoint.x;
            otherVertexCurrent = _currentPoint.y;

            mainVertexTarget = _nextPoint.x;
        }
        else
        {
            mainVertex = y;
            otherVertex = x;

            mainVertexCurrent = _currentPoint.y;
            otherVertexCurrent = _currentPoint.x;

            mainVertexTarget = _nextPoint.y;
        }

        // do not allow moving backwards
        if ( mainVertex > mainVertexCurrent && _negativeMovement )
            return;
        if ( mainVertex < mainVertexCurrent && !_negativeMovement )
            return;

        // limit the drifting distance
        if ( Mathf.Abs( otherVertex - otherVertexCurrent ) > OTHER_VERTEX_LIMIT )
                return;

        UpdateNodePosition( mainVertex, otherVertexCurrent, mainVertexTarget );
    }


    // only update the drag node position if the mouse movement is a "valid"
    private void UpdateNodePosition( float mainVertex, float otherVertexCurrent, float mainVertexTarget )
    {
        if ( _moveHorizontally )
        {
            // The off-axis coordinate is pinned to the segment start, so the node stays on a
            // straight line.
            _dragNode.SetPosition( mainVertex, otherVertexCurrent );
        }
        else
        {
            _dragNode.SetPosition( otherVertexCurrent, mainVertex );
        }

        // check for target reach
        if ( mainVertex >= mainVertexTarget && !_negativeMovement)
        {
            Next();
        }
        else if ( mainVertex <= mainVertexTarget && _negativeMovement )
        {
            Next();
        }
    }

}
