#!/usr/bin/env python3
# Writes the kiosk's default application definitions (English, French, Portuguese, Spanish .kad) into
# this folder: each an ApplicationDescryptor as JSON (the shape System.Text.Json gives it), signed
# with the module's certificate (../../KioskPFX.pfx; its password is the KioskCertificatePassword
# setting) as JsonSerializerQueue.SignAndSerialize does: {"Data": base64 JSON, "Signature": base64
# RSA-SHA1 signature}. The preset settings use the keys SettingsDescryptorBuilder writes.
# Run: python3 make-default-workflows.py PFX_PASSWORD   (needs openssl)
import base64, json, os, subprocess, sys, tempfile

HERE = os.path.dirname(os.path.abspath(__file__))
PFX = os.path.join(HERE, '..', '..', 'KioskPFX.pfx')

TEXTS = {
    'English': dict(
        name='English', kiosk='Hearing check', welcome='Check your hearing in a few minutes.', start='Start',
        form='Please enter your details. Your results will be sent to your e-mail address.', next='Next',
        first_name='Name', surname='Surname', mail='E-mail', mail_help='Your results will be sent to this address.', ok='OK',
        leave='Do you want to stop the test?', yes='Yes', no='No',
        question='Do you find it hard to follow a conversation in a noisy place?', a1='Yes', a2='No', a3='Sometimes',
        instructions='Put on the headphones. Each time you hear a tone, even a very faint one, press the button.', begin='Begin the test',
        test='Press the button when you hear a tone.', heard='I hear it', left='Left ear', right='Right ear',
        no_response='No response was heard. Please ask the staff for help.', incomplete='The test could not be completed.',
        noise='It is too noisy here. The test will go on when it is quieter.',
        passed='Your hearing is within the normal range at the tested frequencies.',
        refer='We recommend that you have your hearing checked by a hearing care professional.',
        audiogram='Your results', end='Thank you! Your results will be sent to you.', finish='Finish'),
    'French': dict(
        name='Français', kiosk='Test auditif', welcome='Testez votre audition en quelques minutes.', start='Commencer',
        form='Veuillez saisir vos coordonnées. Vos résultats seront envoyés à votre adresse e-mail.', next='Suivant',
        first_name='Prénom', surname='Nom', mail='E-mail', mail_help='Vos résultats seront envoyés à cette adresse.', ok='OK',
        leave='Voulez-vous arrêter le test ?', yes='Oui', no='Non',
        question='Avez-vous du mal à suivre une conversation dans un endroit bruyant ?', a1='Oui', a2='Non', a3='Parfois',
        instructions='Mettez le casque. Chaque fois que vous entendez un son, même très faible, appuyez sur le bouton.', begin='Commencer le test',
        test='Appuyez sur le bouton quand vous entendez un son.', heard="J'entends", left='Oreille gauche', right='Oreille droite',
        no_response="Aucune réponse n'a été donnée. Veuillez demander de l'aide au personnel.", incomplete="Le test n'a pas pu être terminé.",
        noise='Il y a trop de bruit ici. Le test reprendra quand ce sera plus calme.',
        passed='Votre audition est dans la normale aux fréquences testées.',
        refer="Nous vous conseillons de faire contrôler votre audition par un professionnel de l'audition.",
        audiogram='Vos résultats', end='Merci ! Vos résultats vous seront envoyés.', finish='Terminer'),
    'Portuguese': dict(
        name='Português', kiosk='Teste auditivo', welcome='Verifique a sua audição em poucos minutos.', start='Começar',
        form='Introduza os seus dados. Os seus resultados serão enviados para o seu endereço de e-mail.', next='Seguinte',
        first_name='Nome', surname='Apelido', mail='E-mail', mail_help='Os seus resultados serão enviados para este endereço.', ok='OK',
        leave='Quer parar o teste?', yes='Sim', no='Não',
        question='Tem dificuldade em acompanhar uma conversa num local barulhento?', a1='Sim', a2='Não', a3='Às vezes',
        instructions='Coloque os auscultadores. Sempre que ouvir um som, mesmo muito fraco, carregue no botão.', begin='Começar o teste',
        test='Carregue no botão quando ouvir um som.', heard='Estou a ouvir', left='Ouvido esquerdo', right='Ouvido direito',
        no_response='Não houve resposta. Peça ajuda ao pessoal.', incomplete='Não foi possível concluir o teste.',
        noise='Há demasiado ruído aqui. O teste continuará quando houver mais silêncio.',
        passed='A sua audição está dentro do normal nas frequências testadas.',
        refer='Recomendamos que a sua audição seja avaliada por um profissional de saúde auditiva.',
        audiogram='Os seus resultados', end='Obrigado! Os seus resultados ser-lhe-ão enviados.', finish='Terminar'),
    'Spanish': dict(
        name='Español', kiosk='Prueba auditiva', welcome='Compruebe su audición en pocos minutos.', start='Empezar',
        form='Introduzca sus datos. Sus resultados se enviarán a su dirección de correo electrónico.', next='Siguiente',
        first_name='Nombre', surname='Apellido', mail='Correo electrónico', mail_help='Sus resultados se enviarán a esta dirección.', ok='Aceptar',
        leave='¿Quiere detener la prueba?', yes='Sí', no='No',
        question='¿Le cuesta seguir una conversación en un lugar ruidoso?', a1='Sí', a2='No', a3='A veces',
        instructions='Póngase los auriculares. Cada vez que oiga un tono, aunque sea muy débil, pulse el botón.', begin='Empezar la prueba',
        test='Pulse el botón cuando oiga un tono.', heard='Lo oigo', left='Oído izquierdo', right='Oído derecho',
        no_response='No se ha oído ninguna respuesta. Pida ayuda al personal.', incomplete='No se ha podido completar la prueba.',
        noise='Hay demasiado ruido. La prueba continuará cuando haya más silencio.',
        passed='Su audición está dentro de lo normal en las frecuencias evaluadas.',
        refer='Le recomendamos que un profesional de la audición revise su audición.',
        audiogram='Sus resultados', end='¡Gracias! Le enviaremos sus resultados.', finish='Terminar'),
}

# Stable ids of the patient form's inputs (PatientInformationService keys answers by them).
GUIDS = {'name': '6f1c2d3e-0a1b-4c5d-8e9f-101112131415', 'surname': '7a2b3c4d-1b2c-4d5e-9f60-161718191a1b',
         'mail': '8b3c4d5e-2c3d-4e5f-a071-1c1d1e1f2021'}

COLORS = {  # ARGB
    'ActionsBody': (255, 33, 33, 33), 'ActionsPaper': (255, 255, 255, 255), 'ButtonPrimary': (255, 0, 94, 161),
    'ButtonPrimaryText': (255, 255, 255, 255), 'ButtonSecondary': (255, 230, 238, 245), 'ButtonSecondaryText': (255, 0, 45, 80),
    'HeaderContent': (255, 255, 255, 255), 'HeaderBackground': (255, 0, 45, 80), 'BannerContent': (255, 255, 255, 255),
    'BannerBackground': (255, 0, 94, 161), 'InnerSlideBackground': (255, 255, 255, 255), 'InnerSlideBorder': (255, 190, 190, 190),
}


def slide(slide_type, props, children=None):
    return {'SlideType': slide_type, 'Children': children or [], 'Properties': {k: str(v) for k, v in props.items()}}


def definition(t):
    header = {'HeaderLeftText': t['kiosk']}
    decision = {'DecisionPopupText': t['leave'], 'DecisionPopupLeaveSessionText': t['yes'], 'DecisionPopupContinueSessionText': t['no']}
    inputs = [
        slide('NamePatientFormInput', {'DisplayName': t['first_name'], 'Guid': GUIDS['name']}),
        slide('SurnamePatientFormInput', {'DisplayName': t['surname'], 'Guid': GUIDS['surname']}),
        slide('MailPatientFormInput', {'DisplayName': t['mail'], 'HelpMessage': t['mail_help'], 'ConfirmText': t['ok'], 'Guid': GUIDS['mail']}),
    ]
    views = [
        slide('StartScreen', dict(header, Id=0, ForwardId=1, MainText=t['welcome'], ButtonText=t['start'])),
        slide('PatientForm', dict(header, **decision, Id=1, ForwardId=2, BackId=0, MainText=t['form'], ButtonText=t['next']), inputs),
        slide('Questionnaire', dict(header, Id=2, ForwardId=3, BackId=1, QuestionText=t['question'], AnswerFirst=t['a1'],
                                    AnswerSecond=t['a2'], AnswerThird=t['a3'], AllignmentOption='Vertical')),
        slide('Text', dict(header, Id=3, ForwardId=4, BackId=2, MainText=t['instructions'], ButtonForwardText=t['begin'])),
        slide('Test', dict(header, **decision, Id=4, ForwardId=5, BackId=3, MainText=t['test'], ResponseButtonText=t['heard'],
                           LeftEarText=t['left'], RightEarText=t['right'], NoResponseMessage=t['no_response'],
                           TestIncompleteMessage=t['incomplete'], TooMuchNoiseMessage=t['noise'])),
        # Pass forwards past Refer (ForwardId + 1) and hands over to Refer (ForwardId) when the test
        # failed; Refer goes back past Pass (BackId - 1) and hands over to Pass when it passed.
        slide('Pass', dict(header, Id=5, ForwardId=6, BackId=4, MainText=t['passed'], ButtonForwardText=t['next'])),
        slide('Refer', dict(header, Id=6, ForwardId=7, BackId=5, MainText=t['refer'], ButtonForwardText=t['next'])),
        slide('Audiogram', dict(header, Id=7, ForwardId=8, BackId=6, MainText=t['audiogram'], ButtonForwardText=t['next'])),
        slide('EndScreen', dict(header, Id=8, MainText=t['end'], FinishButtonText=t['finish'])),
    ]
    frequencies = [slide(None, {'FrequencySettingFrequency': f, 'FrequencySettingIsPassLevelEnabled': f in (500, 1000, 2000, 4000),
                                'FrequencySettingIsPresented': f in (500, 1000, 2000, 4000), 'FrequencySettingPassLevel': 25})
                   for f in (125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000)]
    presets = slide(None, {
        'AutoTestTestStartingLevel': 40, 'AutoTestMinimalThreshold': 0, 'AcceptableNoiseLimit': 'Infinity',
        'AutoTestRetesting1kHz': True, 'AutoTestWHTestMethod': 'TwoOfThree', 'AutoTestPulseTone': True,
        'AutoTestSelectedEar': 'Both', 'AutoTestStepLevel': 'db5', 'AutoTestShowTestedFrequency': False,
        'AutoTestFrequencyRepeatNumber': 'One', 'AutoTestStopTestOnNoResponse': False, 'AutoTestSimpleResultsPassCount': 4,
        'AutoTestMaximumTestLevel': 60,
        'PrintoutHeaderText': t['kiosk'], 'PrintoutAdditionalText': '',
        'MailAttachmentMode': 'Simple', 'ResultsRetentionOption': 'SaveUnsent', 'PassText': t['passed'], 'ReferText': t['refer'],
        'EmailTitle': '', 'EmailBody': '', 'UseCutomEmailContents': False, 'CalculatePhl': True, 'IsPassLevelsVisible': True,
        'ShowAverageNoiseLevel': True, 'ModelOneDetailsOnPrintout': True, 'KeepPDFUntilSent': True,
        'MailAddress': '', 'MailPassword': '', 'MailSmtpAddress': '', 'MailSmtpPort': 587, 'MailUseSSL': True,
        'MailboxMode': 'Regular', 'BeepMailApiUrl': 'https://mail-api.example/api/SimpleResults',
        'CheckCalibrationReminderDateOnStart': False, 'PinInSettings': True, 'PinInPDF': True, 'ResetTime': 60,
    }, [slide('AutoTestFrequencies', {}, frequencies), slide('AdditionalReceivers', {})])
    return {
        'ColorsDescryptor': {'ColorsDictionary': {k: {'A': a, 'R': r, 'G': g, 'B': b} for k, (a, r, g, b) in COLORS.items()}},
        'ImageDescryptor': {'ImageData': {}},
        'ViewsOrder': views,
        'FriendlyName': t['name'],
        'IconBitmapData': None,
        'PresetSettingsDescryptor': presets,
    }


def main(password):
    with tempfile.TemporaryDirectory() as tmp:
        key = os.path.join(tmp, 'key.pem')
        subprocess.run(['openssl', 'pkcs12', '-in', PFX, '-nocerts', '-nodes', '-passin', 'pass:' + password, '-out', key], check=True,
                       stderr=subprocess.DEVNULL)
        for file_name, texts in TEXTS.items():
            data = json.dumps(definition(texts), ensure_ascii=False, separators=(',', ':')).encode('utf-8')
            signature = subprocess.run(['openssl', 'dgst', '-sha1', '-sign', key], input=data, check=True, capture_output=True).stdout
            signed = {'Data': base64.b64encode(data).decode('ascii'), 'Signature': base64.b64encode(signature).decode('ascii')}
            with open(os.path.join(HERE, file_name + '.kad'), 'w') as kad:
                json.dump(signed, kad)


if __name__ == '__main__':
    main(sys.argv[1])
