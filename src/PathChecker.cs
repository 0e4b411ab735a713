using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleAI.Navigation;

/// <summary>
/// Checks through the facility path manager which entrance points can be walked to from where this
/// object stands (at the door). Every point checked gets checkedBlocking, and isBlocked when no path
/// leads there. onPathsChecked(true) follows once all are answered, in a later frame;
/// onPathsChecked(false) comes at once when there is nothing to check.
/// </summary>
public class PathChecker : MonoBehaviour {

	public event Action<bool> onPathsChecked;

	private PathManagerComponent _pathManager;
	private Dictionary<IPathRequestQuery, EntrancePoint> _pending = new Dictionary<IPathRequestQuery, EntrancePoint>();

	/// <summary>
	/// width and height span the centres of the outermost floor cells, so each axis gets one cell more
	/// than fits in them. Both path managers' grids take that size and keep their origin.
	/// </summary>
	public void init(float width, float height){
		int cols = Mathf.RoundToInt(width / Store.GridSize) + 1;
		int rows = Mathf.RoundToInt(height / Store.GridSize) + 1;
		resizeGrid(GameController.PathManager, rows, cols);
		resizeGrid(GameController.PathManager_Facility, rows, cols);
	}

	private void resizeGrid(PathManagerComponent pm, int rows, int cols){
		if(pm == null){
			return;
		}
		PathTerrainComponent terrain = pm.m_pathTerrainComponent;
		terrain.m_numRows = rows;
		terrain.m_numColumns = cols;
		terrain.m_cellSize = Store.GridSize;
		terrain.Rebuild();
	}

	/// <summary>
	/// A new check drops the answers still awaited from the previous one.
	/// </summary>
	public void checkIsPathClearTo(List<Enterable> toBeTested){
		cancelChecks();

		_pathManager = GameController.PathManager_Facility != null ? GameController.PathManager_Facility : GameController.PathManager;
		if(_pathManager == null){
			Debug.LogWarning("No path manager to check paths with");
		} else {
			foreach(Enterable e in toBeTested){
				foreach(EntrancePoint ep in e.getEntrancePoints()){
					if(ep != null){
						ep.checkedBlocking = false;
						_pending[_pathManager.RequestPathPlan(transform.position, ep.transform.position, null, onPathChecked)] = ep;
					}
				}
			}
		}

		if(_pending.Count == 0 && onPathsChecked != null){
			onPathsChecked(false);
		}
	}

	private void onPathChecked(IPathRequestQuery request){
		EntrancePoint ep;
		if(!_pending.TryGetValue(request, out ep)){
			return;
		}
		_pending.Remove(request);
		if(ep != null){
			ep.checkedBlocking = true;
			ep.isBlocked = !request.HasSuccessfullyCompleted();
		}
		if(_pending.Count == 0 && onPathsChecked != null){
			onPathsChecked(true);
		}
	}

	private void cancelChecks(){
		if(_pathManager != null){
			foreach(IPathRequestQuery request in _pending.Keys){
				_pathManager.CancelRequest(request);
			}
		}
		_pending.Clear();
	}

	void OnDestroy(){
		cancelChecks();
	}
}
