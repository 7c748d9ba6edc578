' Keeps decimal postings in the order they are posted and reports their count and their sum, which
' Balance recomputes on each call; Books holds a currency code constant.
Imports System.Collections.Generic

''' <summary>
''' An account and its entries.
''' </summary>
Public Class Account
    Private ReadOnly entries As New List(Of Decimal)

    Public Sub Post(ByVal amount As Decimal)
        entries.Add(amount)
    End Sub

    ''' <summary>
    ''' An account with no postings has a balance of 0; posting 10.50 then -3.25 gives 7.25.
    ''' </summary>
    Public Function Balance() As Decimal
        Dim total As Decimal = 0
        For Each amount As Decimal In entries
            total += amount
        Next
        Return total
    End Function

    Public ReadOnly Property Count As Integer
        Get
            Return entries.Count
        End Get
    End Property
End Class

Public Module Books
    Public Const Currency As String = "EUR"
End Module
