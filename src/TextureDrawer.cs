/*
 * Fills a Texture2D pixel by pixel through callbacks that return a color, or null to leave the
 * pixel alone. Each fill is an iterator yielding one AsyncReport per pixel, so it can be drained
 * at once by SyncRun or stepped a little per frame through AsyncProcessor, which runs queued tasks
 * in order and exposes their progress. Rect and polygon fills wrap the whole-texture fill with a
 * callback that picks the inside or outside writer.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public static class TextureDrawer {
	/// <summary>
	/// Runs an iterator to completion in one call, discarding everything it yields.
	/// </summary>
	public static void SyncRun(IEnumerator task) {
		while ( task.MoveNext() );
	}
	/// <summary>
	/// Nothing runs until the first MoveNext; each step writes one pixel, with y ascending inside
	/// each column x.
	/// </summary>
	public static IEnumerator AsyncFill(Texture2D tex, PixelWriter writer) {
		for ( int x = 0; x < tex.width; x++ ) {
			for ( int y = 0; y < tex.height; y++ ) {
				Color? c = writer(x, y);
				if ( c != null )tex.SetPixel(x, y, (Color)c);
				// Progress counts pixels in column order: on a 4×3 texture, pixel (2,1) reports
				// 3*2+1 = 7 of 12, and the last pixel reports 11, so the ratio peaks just below 1.
				yield return new AsyncReport(x, y, tex.height * x + y, tex.width * tex.height);
			}
		}
	}
	public static IEnumerator AsyncFill(Texture2D tex, PixelUpdater updater) {
		for ( int x = 0; x < tex.width; x++ ) {
			for ( int y = 0; y < tex.height; y++ ) {
				Color? c = updater(x, y, tex.GetPixel(x, y));
				if ( c != null )tex.SetPixel(x, y, (Color)c);
				yield return new AsyncReport( x, y, tex.height * x + y, tex.width * tex.height );
			}
		}
	}

	
	public static void Fill( Texture2D tex, PixelWriter writer ) { SyncRun( TextureDrawer.AsyncFill( tex, writer ) ); }
	public static void Fill( Texture2D tex, PixelUpdater updater ) { SyncRun( TextureDrawer.AsyncFill( tex, updater ) ); }
	
	public static void FillRect(Texture2D tex, Rect rect, PixelWriter insideWriter, PixelWriter outsideWriter) { TextureDrawer.SyncRun( TextureDrawer.AsyncFillRect( tex, rect, insideWriter, outsideWriter ) ); }
	public static IEnumerator AsyncFillRect(Texture2D tex, Rect rect, PixelWriter insideWriter, PixelWriter outsideWriter) {
		// The two-parameter anonymous method binds to the PixelWriter overload. Rect.Contains is
		// tested against integer pixel coordinates, so rect must already be in pixels, for example
		// from Utility.ConvertRectToPixel.
		return TextureDrawer.AsyncFill( tex, delegate( int x, int y ) {
			if ( rect.Contains( new Vector2( x, y ) ) ) {
				if ( insideWriter != null )
					return insideWriter( x, y );
			} else {
				if ( outsideWriter != null )
					return outsideWriter( x, y );
			}
			// A missing writer for the region returns null, which leaves that pixel unchanged.
			return null;
		} );
	}

	public static void FillPolygon(Texture2D tex, List<Vector2> polygon, PixelWriter insideWriter, PixelWriter outsideWriter) { TextureDrawer.SyncRun( TextureDrawer.AsyncFillPolygon( tex, polygon, insideWriter, outsideWriter ) ); }
	public static IEnumerator AsyncFillPolygon(Texture2D tex, List<Vector2> polygon, PixelWriter insideWriter, PixelWriter outsideWriter) {
		return TextureDrawer.AsyncFill( tex, delegate( int x, int y ) {
			bool isIn = Utility.IsPolygonInside( new Vector2( x, y ), polygon );
			if ( isIn ) {
				if ( insideWriter != null )
					return insideWriter( x, y );
			} else {
				if ( outsideWriter != null )
					return outsideWriter( x, y );
			}
			return null;
		} );
	}
	public static void FillPolygon(Texture2D tex, List<Vector2> polygon, PixelUpdater insideUpdater, PixelUpdater outsideUpdater) { TextureDrawer.SyncRun( TextureDrawer.AsyncFillPolygon( tex, polygon, insideUpdater, outsideUpdater ) ); }
	public static IEnumerator AsyncFillPolygon(Texture2D tex, List<Vector2> polygon, PixelUpdater insideUpdater, PixelUpdater outsideUpdater) {
		return TextureDrawer.AsyncFill( tex, delegate( int x, int y, Color c ) {
			bool isIn = Utility.IsPolygonInside( new Vector2( x, y ), polygon );
			if ( isIn ) {
				if ( insideUpdater != null )
					return insideUpdater( x, y, c );
			} else {
				if ( outsideUpdater != null )
					return outsideUpdater( x, y, c );
			}
			return null;
		} );
	}

	public struct AsyncReport {
		public AsyncReport( int x, int y, int progress, int max ) { this.x = x; this.y = y; this.progress = progress; this.max = max; }
		public int x { get; private set; }
		public int y { get; private set; }
		public int progress { get; private set; }
		public int max { get; private set; }
	}

	public class AsyncProcessor {
		class Task {
			public IEnumerator task;
			public string name = string.Empty;
			public Task( string name, IEnumerator task ) { this.name = name; this.task = task; }
		}
		private List<Task> tasklist = new List<Task>();

		public void AddTask( string name, IEnumerator task ) { tasklist.Add(new Task(name, task) ); }
		public void AddTask( string name, System.Action action ) { tasklist.Add( new Task( name, TaskWrapper(action) ) ); }
		/// <summary>
		/// Wraps an Action so it occupies three Update calls: the first yields 0f, the second runs
		/// the action and yields 1f, the third ends the task and removes it.
		/// </summary>
		IEnumerator TaskWrapper(System.Action action) {
			yield return 0f;
			action();
			yield return 1f;
		}

		public void Update() {
			if ( tasklist.Count <= 0 )return;
			// Only one step of the head task runs per call; a finished task is removed, and the
			// next one starts on a later Update.
			if ( !tasklist[0].task.MoveNext() )tasklist.RemoveAt( 0 );
		}

		public bool isDone { get { return ( tasklist.Count <= 0 ); } }
		public int remainTasks { get { return tasklist.Count; } }
		public float progressOnCurrentTask {
			get {
				if ( tasklist.Count <= 0 )return 1f;
				object current = tasklist[0].task.Current;
				// A yielded float is taken as progress directly; an AsyncReport gives
				// progress/max; any other value, or an empty queue, reads as 1.
				if ( current is float )return (float)current;
				if ( current is AsyncReport ) {
					AsyncReport report = (AsyncReport)current;
					return (float)report.progress / (float)report.max;
				}
				return 1f;
			}
		}
		public string currentTaskName {
			get { return ( tasklist.Count <= 0 ) ? null : tasklist[0].name; }
		}
		public AsyncReport? report {
			get {
				if ( tasklist.Count <= 0 )return null;
				object current = tasklist[0].task.Current;
				if ( current is AsyncReport )return (AsyncReport)current;
				return null;
			}
		}
	}

	public static class Utility {
		public static List<Vector2> ConvertPolygonToPixel(Texture2D tex, List<Vector2> poly) {
			// Vector2 is a struct, so each v is a copy and the input list is left unchanged;
			// coordinates in 0..1 scale to pixels.
			return poly.ConvertAll( delegate( Vector2 v ) { v.x = v.x * tex.width; v.y = v.y * tex.height; return v; } );
		}
		public static List<Vector2> ConvertPolygonToView(Texture2D tex, List<Vector2> poly) {
			return poly.ConvertAll( delegate( Vector2 v ) { v.x = v.x / tex.width; v.y = v.y / tex.height; return v; } );
		}
		public static Rect ConvertRectToPixel(Texture2D tex, Rect rect) {
			// Example: on a 200×100 texture, a rect spanning x 0.25..0.75 and y 0.5..0.75 becomes
			// x 50..150 and y 50..75; Rect is passed by value, so the caller's copy is untouched.
			rect.xMin *= tex.width;
			rect.xMax *= tex.width;
			rect.yMin *= tex.height;
			rect.yMax *= tex.height;
			return rect;
		}
		public static Rect ConvertRectToView(Texture2D tex, Rect rect) {
			rect.xMin /= tex.width;
			rect.xMax /= tex.width;
			rect.yMin /= tex.height;
			rect.yMax /= tex.height;
			return rect;
		}
		/// <summary>
		/// Nonzero winding test: each edge crossing the point's horizontal line at or right of the
		/// point adds +1 if upward, -1 if downward. Needs at least one vertex. Example: square
		/// (0,0),(1,0),(1,1),(0,1) with point (0.5,0.5): only edge (1,0)-(1,1) counts, +1, so
		/// inside.
		/// </summary>
		public static bool IsPolygonInside( Vector2 pointT, List<Vector2> polygon ) {
			int cn = 0;
			Vector2 prV = polygon[0]; bool prPX = pointT.x <= prV.x, prPY = pointT.y <= prV.y;
			for ( int ii = 0; ii < polygon.Count; ++ii ) {
				Vector2 curV = polygon[ ( ii + 1 ) % polygon.Count ]; bool curPX = pointT.x <= curV.x, curPY = pointT.y <= curV.y;
				if ( prPY != curPY ) {
					if ( prPX == curPX ) {
						if ( prPX ) {
							cn += !prPY ? 1 : -1;
						}
					} else {
						// The endpoints lie on both sides horizontally, so the edge's x at the
						// point's height is interpolated and compared.
						if ( pointT.x <= prV.x + ( curV.x - prV.x ) * ( pointT.y - prV.y ) / ( curV.y - prV.y ) ) {
							cn += !prPY ? 1 : -1;
						}
					}
				}
				prV = curV; prPX = curPX; prPY = curPY;
			}
			return cn != 0;
		}
	}

	public delegate Color? PixelWriter( int x, int y );
	public delegate Color? PixelUpdater( int x, int y, Color sorce );
	public delegate Color? PixelBlender( int x, int y, Color sorce, float sorceAlpha );
}
