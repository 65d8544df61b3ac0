/*
 * Runs an async upload function over items one at a time, pushes each result to an observable, and
 * exposes bindable IsWorking and Progress. An item is disposed only after it uploads successfully.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using MvvmCross.Core.ViewModels;

namespace Families.Core.Models
{
    public class UploadJob<TI, TO> : MvxNotifyPropertyChanged where TI : IDisposable
	{
        private readonly Func<TI, Task<TO>> _uploadMethod;
        private bool _isWorking;
        private int _progress;

		public UploadJob(Func<TI, Task<TO>> uploadMethod)
		{
			_uploadMethod = uploadMethod;
		}

		public bool IsWorking
		{
			get { return _isWorking; }
			private set { SetProperty(ref _isWorking, value); }
		}

		public int Progress
		{
			get { return _progress; }
			set { SetProperty(ref _progress, value); }
		}

		public IObservable<TO> Upload(string uploadTitle, IEnumerable<TI> elementsToUpload)
		{
			var count = elementsToUpload.Count();
			// Integer division over the item count, which Count() enumerates once here. For
			// example, 4 items give steps of 25 each.
			var ProgressInterval = count == 0 ? 0 : 100/count;

			Progress = 0;

            // Nothing uploads until someone subscribes, and every subscription runs the whole loop
            // again.
            return Observable.Create<TO>(async observer =>
			{
				IsWorking = true;
				var errors = new List<Exception>();

				foreach (var elementToUpload in elementsToUpload)
				{
					try
					{
                        var uploadedElement = await _uploadMethod(elementToUpload);
						
						elementToUpload.Dispose();

                        observer.OnNext(uploadedElement);

						Progress += ProgressInterval;
					}
					catch (Exception exception)
					{
						// A failed item does not stop the others; the errors are reported once all are tried.
						errors.Add(exception);
					}
				}

				IsWorking = false;
				// After a failure, one AggregateException takes the place of OnCompleted, but only
				// after all successful results have been emitted.
				if (errors.Count > 0)
					observer.OnError(new AggregateException(errors));
				else
					observer.OnCompleted();
			});

		}
	}
}
