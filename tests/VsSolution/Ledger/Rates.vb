''' <summary>
''' Contains only a private nested Entry class with a decimal amount field and an integer constant.
''' </summary>
Public Class Rates
    Private Class Entry
        Dim amount As Decimal
        Const Scale As Integer = 2
    End Class
End Class
