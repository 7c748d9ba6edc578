/*
 * Wraps a designer transaction so object-model code can commit or cancel it through its own scope
 * type.
 */
using CalsaFen.ObjectModel;
using System.ComponentModel.Design;

namespace CalsaFen.Adapters
{
    internal class DesignerTransactionAdapter : CalsaFen.ObjectModel.DesignTransactionScope
    {
        private readonly DesignerTransaction transaction;

        /// <summary>
        /// Commit and Cancel forward straight to the transaction stored here.
        /// </summary>
        internal DesignerTransactionAdapter(DesignerTransaction designerTransaction)
        {
            this.transaction = designerTransaction;
        }

        public void Commit()
        {
            this.transaction.Commit();
        }

        public void Cancel()
        {
            this.transaction.Cancel();
        }
    }
}
