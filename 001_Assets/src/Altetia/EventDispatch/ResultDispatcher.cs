using System;

namespace Altetia.EventDispatch
{

    /***
    * ResultDispatcher is a mechanism to 
    * handle notifying people of the completion 
    * and success of a unit of work. The successful 
    * result data is kept available as Result
    */
    public class ResultDispatcher : Altetia.Core.KAbstractDisposable
    {

        /// <summary>
        /// Success and Fail can each be raised more than once; every call notifies again and leaves
        /// IsComplete true.
        /// </summary>
        public event EventHandler OnSuccess;
        public event EventHandler OnFail;

        public bool IsComplete { get; private set; }

        public ResultDispatcher() : base()
        {
            IsComplete = false;
        }

        /// <summary>
        /// Clearing the handlers drops references to subscribers so they are not kept alive by this
        /// dispatcher.
        /// </summary>
        protected override void DisposeSelf()
        {
            OnSuccess = null;
            OnFail = null;

            base.DisposeSelf();
        }

        /// <summary>
        /// IsComplete is set before notifying so handlers already see the dispatcher as finished.
        /// </summary>
        public virtual void Fail()
        {
            IsComplete = true;

            EventUtil.NotifyEvent(OnFail, this);
        }

        public virtual void Success()
        {
            IsComplete = true;

            EventUtil.NotifyEvent(OnSuccess, this);
        }
    }

    public class ResultDispatcher<T> : ResultDispatcher
    {

        private bool m_IsResultSet;
        /// <summary>
        /// Holds default(T) until SetResult is called.
        /// </summary>
        public T Result { get; private set; }

        public ResultDispatcher() : base()
        {
            m_IsResultSet = false;
        }

        /// <summary>
        /// Only stores the value; it raises no event, so call it before Success for handlers to
        /// read Result.
        /// </summary>
        public void SetResult(T result)
        {
            m_IsResultSet = true;
            Result = result;
        }

        public override void Success()
        {
            base.Success();
        }

    }
}
